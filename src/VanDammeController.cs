using UnityEngine;

// The hero doing the splits: "van_dam_anim" played forward stands him up, backward down, from its current time.
public class VanDammeController : MonoBehaviour {

    private const string clipName = "van_dam_anim";

    private Animation theAnimation;

    void Awake() {
        theAnimation = GetComponent<Animation>();
    }

    public void PlayStandUpAnimation() {
        theAnimation[clipName].speed = 1f;
        theAnimation.Play(clipName);
    }

    public void PlayStandDownAnimation() {
        theAnimation[clipName].speed = -1f;
        theAnimation.Play(clipName);
    }
}
