/*
 * Adds coins to the saved total and saves at once, then plays a coin sound and refreshes the top
 * bar's count if the flags ask for it.
 */
using UnityEngine;

public class CoinGenerator : MonoBehaviour {

    public static CoinGenerator Instance { get; private set; }

    public AudioClip coinSound;

    void Awake() {
        // The most recent object to wake becomes the shared instance.
        Instance = this;
    }

    // Credits the coins and saves; position is where the reward came from.
    public void GenerateCoin(Vector3 position, int amount, bool playSound, bool updateCoinsText) {
        SaveManager.playersDataSave.CoinsCount += amount;
        SaveManager.Instance.playersData.SaveData();
        if (playSound) {
            GameController.Instance.audioController.playAudio(null, coinSound, true);
        }
        if (updateCoinsText) {
            // The count is read back after the save, so the bar shows the new total.
            GameController.Instance.canvasGame.topPanel.UpdateCoins(SaveManager.playersDataSave.CoinsCount);
        }
    }
}
