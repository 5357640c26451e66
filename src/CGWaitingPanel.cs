/*
 * Shows or hides the waiting panel by switching its own object on or off.
 */
using UnityEngine;

public class CGWaitingPanel : MonoBehaviour {

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
