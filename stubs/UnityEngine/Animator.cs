// Stand-in for UnityEngine.Animator: keeps its parameters. An animation's event (a method the
// clip calls at a time) is set as eventFunction and eventTime, and is sent once the clip has
// played that long.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string eventFunction;
		public float eventTime;
		internal float playedTime;
		internal bool eventSent;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}
	}
}
