using UnityEngine;

public static class AnimationExtensions {

    public static void PlayForward(this Animation animation, string name) {
        AnimationState state = animation[name];
        state.speed = 1f;
        state.time = 0f;
        animation.Play(name);
    }

    public static void PlayBackward(this Animation animation, string name) {
        AnimationState state = animation[name];
        state.speed = -1f;
        // Starts at the end at speed −1, so the clip runs back to its start.
        state.time = state.length;
        animation.Play(name);
    }
}
