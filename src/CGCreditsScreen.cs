/*
 * Shows a scrolling credits panel that closes on its button or on Escape, calling an optional hide
 * callback before destroying itself. The component and its content stay disabled from Start until
 * Show, which also resets the transform so the panel fills its parent.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;



public class CGCreditsScreen : MonoBehaviour {

    public GameObject content;

    public ScrollRect scroll;

    private float scrollStartTime = 5f;

    private float currentScrollTime = 0f;

    private bool isTouching = false;

    private bool avtoscrollEnabled = false;

    private System.Action hideAction;

    private bool isClosing;

	// Use this for initialization
	void Start () {
        this.enabled = false;
        content.gameObject.SetActive(false);
	}

    public void SetHideDeleagate(System.Action hideAction) {
        this.hideAction = hideAction;
    }
	
    public void Show() {
        this.enabled = true;
        content.gameObject.SetActive(true);
        this.currentScrollTime = 0f;
        this.isTouching = false;
        this.transform.localEulerAngles = Vector3.zero;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = new Vector3(1f, 1f, 1f);

        RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();

        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }
	
    public void Hide() {
		isClosing = true;
        if(this.hideAction != null) {
            this.hideAction();
        }
        DestroyImmediate(this.gameObject);
    }

    public void CloseButtonPressed() {
        this.Hide();
    }
	
	// Update is called once per frame
	void Update () {
        if(!isClosing) {
            if(Input.GetKeyDown(KeyCode.Escape)) {
                this.Hide();
            }
        }

        if(isTouching || !avtoscrollEnabled) {
            return;
        }

        if(currentScrollTime > this.scrollStartTime) {
            // After scrollStartTime seconds without a touch, the position drops by a tenth of the
            // frame time each frame, so a full pass from top (1) to bottom (0) takes 10 seconds;
            // it stops at 0.
            float scrollPosition = scroll.verticalNormalizedPosition -= Time.deltaTime/10f;

            if(scrollPosition < 0) {
                scrollPosition = 0;
            }
            scroll.verticalNormalizedPosition = scrollPosition;
        }

        // The timer advances only while not touching, and a touch resets it, so autoscroll resumes
        // 5 seconds after release.
        this.currentScrollTime += Time.deltaTime;
	}

    public void OnScrollTouchBegin() {
        this.currentScrollTime = 0f;
        this.isTouching = true;
    }

    public void OnScrollTouchEnd() {
        this.isTouching = false;
    }
}
