// Stand-in for Spine.Unity.SkeletonAnimation: the character's skeletal animation; it keeps the
// name of the animation it plays.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public bool loop;
		public string AnimationName;
	}
}
