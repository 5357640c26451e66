using System;
using UnityEngine;
using UnityEngine.UI;

// A loading bar that moves towards the value last set, by speed each frame.
public class CGLoadingPanel : MonoBehaviour {

    public Image loadBar;

    private float loadValue;
    private float loadSpeed;
    private Action timeoutAction;

    // timeout -1: no timeout; else the panel hides and the action runs after timeout seconds.
    public void Show(float timeout, Action timeoutAction) {
        CancelInvoke();
        gameObject.SetActive(true);
        loadBar.fillAmount = loadValue = 0f;
        this.timeoutAction = timeoutAction;
        if (timeout >= 0f) {
            Invoke("Timeout", timeout);
        }
    }

    public void SetLoadValue(float value, float speed) {
        loadValue = value;
        loadSpeed = speed;
    }

    void Update() {
        loadBar.fillAmount = Mathf.MoveTowards(loadBar.fillAmount, loadValue, loadSpeed);
    }

    public void Hide(float delay) {
        if (delay > 0f) {
            Invoke("HideNow", delay);
        } else {
            HideNow();
        }
    }

    private void HideNow() {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    private void Timeout() {
        HideNow();
        if (timeoutAction != null) {
            timeoutAction();
        }
    }
}
