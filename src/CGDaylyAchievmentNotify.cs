/*
 * Shows achievement notices in a small animated panel. Show plays the default clip and reports its
 * end to CanvasGame through showAnimationFinished. ShowDefault plays a named show clip and
 * schedules its own hide five seconds later.
 */
using UnityEngine;

using TMPro;



public class CGDaylyAchievmentNotify : MonoBehaviour {

    public TextMeshProUGUI descriptionText;

    public TextMeshProUGUI descriptionText2;

    private CanvasGame canvasGameDelegate;

    public Animation theAnimation;

	// Use this for initialization
	void Start () {
        // Replaces any Animation assigned in the Inspector with the one on this object.
        this.theAnimation = this.GetComponent<Animation>();
	}

    public void Show(CanvasGame cgDelegate, AchievmentInfo theInfo) {
        this.gameObject.SetActive(true);
        this.canvasGameDelegate = cgDelegate;
        this.theAnimation.Rewind();
        this.theAnimation.Play();
        this.descriptionText.text = theInfo.Description;
    }

    public void ShowDefault(string text) {
        this.gameObject.SetActive(true);
        this.theAnimation.PlayForward("showAchievmentsNotify");
        this.Invoke("HideDefault", 5f);
        descriptionText.text = I2.Loc.ScriptLocalization.Get("main_achievment_notify");
        // Line breaks are removed so the text stays on one line; "a\nb" becomes "ab".
        text = text.Replace("\r\n", string.Empty);
        text = text.Replace("\n", string.Empty);
        descriptionText2.text = text;

    }

    public void HideDefault() {
        // If any clip is still playing when this runs, nothing is scheduled and the notice stays
        // visible.
        if(!this.theAnimation.isPlaying) {
            this.theAnimation.PlayForward("hideAchievmentsNotify");
            this.Invoke("Hide", this.theAnimation["hideAchievmentsNotify"].length);
        }
    }

    public void Hide() {
        this.gameObject.SetActive(false);
    }

    public bool IsBusy() {
        return this.theAnimation.isPlaying;
    }

    public void showAnimationFinished() {
        this.gameObject.SetActive(false);
        this.canvasGameDelegate.achievmentNotifyAnimationFinished();
    }



}
