// Stand-in for UnityEngine.Coroutine: a running IEnumerator, its nested ones, and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int frame;
		internal float resumeTime;
		internal bool realtime;
		internal Coroutine waitFor;
	}
}
