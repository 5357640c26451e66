using UnityEngine;

public class RoadGenerator : MonoBehaviour {

    // True while the saved tutorial flag is set.
    public bool genTutorial() {
        return SaveManager.playersDataSave.genTutorial;
    }
}
