// Stand-in for the Spine runtime's SkeletonAnimation (Spine.Unity): keeps the animation name and loop flag the scripts set.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public bool loop;
		public string AnimationName;
	}
}
