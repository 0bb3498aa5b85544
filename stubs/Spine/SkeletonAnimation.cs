// Stand-in for Spine's Unity components (spine-unity): SkeletonAnimation, SkeletonAnimator and the
// SpineSlot attribute. A SkeletonAnimation advances its state with the frames, scaled by timeScale.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		readonly SkeletonData m_data = new SkeletonData();
		[System.NonSerialized] AnimationState m_state;
		[System.NonSerialized] Skeleton m_skeleton;
		public float timeScale = 1f;
		public string initialSkinName = "";

		public AnimationState state { get { return m_state ?? (m_state = new AnimationState(m_data)); } }

		public Skeleton skeleton { get { return m_skeleton ?? (m_skeleton = new Skeleton(m_data)); } }

		void Update() { state.Update(Time.deltaTime * timeScale); }
	}

	public class SkeletonAnimator : MonoBehaviour
	{
		readonly SkeletonData m_data = new SkeletonData();
		[System.NonSerialized] Skeleton m_skeleton;

		public Skeleton skeleton { get { return m_skeleton ?? (m_skeleton = new Skeleton(m_data)); } }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class SpineSlot : System.Attribute { }
}
