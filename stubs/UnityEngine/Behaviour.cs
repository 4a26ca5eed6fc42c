// Stand-in for UnityEngine.Behaviour: a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledInternal = true;

		public bool enabled {
			get { return enabledInternal; }
			set {
				if (enabledInternal == value) {
					return;
				}
				enabledInternal = value;
				if (this is MonoBehaviour) {
					Engine.Refresh((MonoBehaviour)this);
				}
			}
		}
	}
}
