/*
 * Picks one of five directional Spine move clips for a bullet from its z rotation and mirrors the
 * skeleton for negative angles, so five clips cover both halves of the circle.
 */
using UnityEngine;
using Lockstep;
using Spine.Unity;

public class BulletAnimator : MonoBehaviour {

	public static readonly string[] MOVE_ANIMS = new string[] {"move_0", "move_45", "move_90", "move_135", "move_180"};
	private SkeletonAnimation skeletonAnimation;

	public BulletAnimator() { }

	void Awake() {
		this.skeletonAnimation = GetComponent<SkeletonAnimation>();
	}

	public void Setup(Bullet bullet) {
		float angle = bullet.transform.rotation.eulerAngles.z;
		UpdateToClosestAnimation(angle);
	}

	public void UpdateToClosestAnimation(float unityDegrees) {
		var on5Degrees = UnitAnimator.ToOn5Degrees(unityDegrees);
		var flipX = on5Degrees < 0;

		GenerateAnimation(flipX, on5Degrees);
	}

	private void GenerateAnimation(bool flipX, float on5Degrees) {
		string[] directionPossibilities = MOVE_ANIMS;
		var absoluteOn5 = Mathf.Abs(on5Degrees);
		float range = 180f / (directionPossibilities.Length - 1);
		// Buckets are 45 degrees wide and centred on each clip's angle. For 100: (100 - 22.5) / 45
		// = 1.72, which rounds up to 2 and gives move_90. 0 gives ceil(-0.5) = 0, and 180 gives
		// ceil(3.5) = 4. An absolute angle above 202.5 would index past the array.
		string anim = directionPossibilities[Mathf.CeilToInt((absoluteOn5 - range / 2f) / range)];
		
		if (HasAnimation(anim)) {
			skeletonAnimation.state.SetAnimation(0, anim, true);
			skeletonAnimation.skeleton.flipX = flipX;
		} else {
			Debug.LogError("missing animation:" + anim);
		}
	}

	public bool HasAnimation(string anim) {
		return skeletonAnimation.skeleton.data.FindAnimation(anim) != null;
	}
}
