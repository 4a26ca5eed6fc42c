// Stand-in for UnityEngine.SerializeField: a private field the inspector keeps and Instantiate copies.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
