// Stand-in for UnityEngine.RuntimePlatform.
namespace UnityEngine
{
	/// <summary>
	/// Only five platforms, numbered from zero, unlike Unity's own values.
	/// </summary>
	public enum RuntimePlatform
	{
		WindowsEditor,
		WindowsPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}
}
