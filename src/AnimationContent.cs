/*
 * Launching this content plays the animation named by AnimStarter through the animation manager,
 * passing itself along.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimationContent : Content {

    public string AnimStarter;

    public AnimationContent() {
    }

    public override void LunchContent() {
        ContentAnimationManager.Instance.LunchAnimation(AnimStarter, this);
    }
}
