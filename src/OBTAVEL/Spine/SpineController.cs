using Spine.Unity;
using UnityEngine;

namespace OBTAVEL.Spine
{
	/// <summary>
	/// The patient's face in the cabinet. Its skin follows the chosen character; fear and pain play
	/// once over the idle loop, which comes back after them.
	/// </summary>
	public class SpineController : MonoBehaviour
	{
		[SerializeField] private SkeletonAnimation _skeletonAnimation;

		public void SetFaceSkin(CharNames character)
		{
			_skeletonAnimation.Skeleton.SetSkin(character.ToString());
			_skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
		}

		public void Fear()
		{
			PlayExpression("fear");
		}

		public void Pain()
		{
			PlayExpression("pain");
		}

		private void PlayExpression(string expressionName)
		{
			_skeletonAnimation.AnimationState.SetAnimation(0, expressionName, false);
			_skeletonAnimation.AnimationState.AddAnimation(0, "idle", true, 0);
		}
	}
}
