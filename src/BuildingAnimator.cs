/*
 * Drives a building's Spine skeleton: setup plays the one-shot appear clip, and the summon and
 * token reactions play their own one-shot clips on separate tracks. Each of these then queues a
 * looping idle, but only if the skeleton defines the clip in question.
 */
using UnityEngine;

public class BuildingAnimator : SpineAnimator
{
	public static readonly string ANIMATION_APPEAR 	 = "appear";
	public static readonly string ANIMATION_IDLE 	 = "idle";
	public static readonly string ANIMATION_DISAPPEAR = "disappear";
	public static readonly string ANIMATION_SUMMON    = "spawn";
	public static readonly string ANIMATION_TOKEN     = "token";

	public BuildingAnimator() : base() { }

	public override void Setup(MapObject owner) {
		base.Setup(owner);

		SetAnimation(SpineAnimator.Tracks[SpineAnimator.Animations.Appear], ANIMATION_APPEAR, false);	
		QueueIdleAnimation();
	}

	public virtual void OnSummon() {
		if (HasAnimation(ANIMATION_SUMMON)) {
			skeletonAnimation.state.SetAnimation(SpineAnimator.Tracks[SpineAnimator.Animations.Summoning], ANIMATION_SUMMON, false);
			QueueIdleAnimation();
		}
	}

	public void OnToken() {
		if (HasAnimation(ANIMATION_TOKEN)) {
			skeletonAnimation.state.SetAnimation(SpineAnimator.Tracks[SpineAnimator.Animations.Token], ANIMATION_TOKEN, false);
			QueueIdleAnimation();
		}
	}

	/// <summary>
	/// Always loops, unlike the one-shot clips this class plays itself.
	/// </summary>
	public void SetAnimation(int track, string name) {
		skeletonAnimation.state.SetAnimation(track, name, true);
	}

	protected void QueueIdleAnimation() {
		if (HasAnimation(ANIMATION_IDLE)) {

			// Idle always goes onto the Appear track, even after a summon or token clip on another
			// track. A delay of 0 lets Spine start it as soon as the entry already on that track
			// ends.
			skeletonAnimation.state.AddAnimation(SpineAnimator.Tracks[SpineAnimator.Animations.Appear], ANIMATION_IDLE, true, 0);
		}
	}
}
