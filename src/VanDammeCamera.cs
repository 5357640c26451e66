using UnityEngine;

// The game camera; it turns gray when the hero falls and gets its colour back for the next run.
[RequireComponent(typeof(Camera))]
public class VanDammeCamera : MonoBehaviour {

    public Color deathGrayColor = Color.gray;

    private Camera theCamera;
    private Color startColor;

    void Awake() {
        theCamera = GetComponent<Camera>();
        startColor = theCamera.backgroundColor;
    }

    public void DeathGray() {
        theCamera.backgroundColor = deathGrayColor;
    }

    public void DeathGrayStop() {
        theCamera.backgroundColor = startColor;
    }
}
