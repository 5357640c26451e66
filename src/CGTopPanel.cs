/*
 * Shows the saved best and current scores, and a coin count it is given, as text in the top bar.
 */
using UnityEngine;
using TMPro;

public class CGTopPanel : MonoBehaviour {

    public TextMeshProUGUI bestScoreText;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI coinsText;

    public void UpdateBestScore() {
        bestScoreText.text = SaveManager.playersDataSave.BestPoints.ToString();
    }

    public void UpdateScore() {
        scoreText.text = SaveManager.playersDataSave.LevelPoints.ToString();
    }

    /// <summary>
    /// The coin count is passed in by the caller, while the two score methods read the save
    /// themselves.
    /// </summary>
    public void UpdateCoins(int coins) {
        coinsText.text = coins.ToString();
    }
}
