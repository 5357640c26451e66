/*
 * Shows the application version, prefixed with "v.", in the TextMeshPro text on this object at
 * Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ApplictaionVersion : MonoBehaviour {   


    private TextMeshProUGUI versionText;
    void Awake() {
        this.versionText = this.GetComponent<TextMeshProUGUI>();
        this.versionText.text = "v." + Application.version;
    }

}
