using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of the map objects' Spine visuals. Each kind of animation plays on its own track, so a
/// summon or token animation does not cut the appear/idle one.
/// </summary>
public class SpineAnimator : MonoBehaviour
{
    public enum Animations
    {
        Appear,
        Summoning,
        Token,
    }

    public static readonly Dictionary<Animations, int> Tracks = new Dictionary<Animations, int>
    {
        { Animations.Appear, 0 },
        { Animations.Summoning, 1 },
        { Animations.Token, 2 },
    };

    protected SkeletonAnimation skeletonAnimation;
    protected MapObject owner;

    protected virtual void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    public virtual void Setup(MapObject owner)
    {
        this.owner = owner;
    }

    public void SetAnimation(int track, string name, bool loop)
    {
        skeletonAnimation.state.SetAnimation(track, name, loop);
    }

    public bool HasAnimation(string name)
    {
        return skeletonAnimation.skeleton.data.FindAnimation(name) != null;
    }
}
