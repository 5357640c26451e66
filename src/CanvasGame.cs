using System.Collections.Generic;
using UnityEngine;

// The game's UI canvas: its panels, and the queue of achievement notices.
public class CanvasGame : MonoBehaviour {

    public CGSplashScreen splashScreen;
    public CGWaitingPanel waitingPanel;
    public CGProposalPanel adsCoinsScreen;
    public GameObject giftController;
    // Set only while a rate panel exists.
    public CGRatePanel ratePanel;
    public CGBottomPanel bottomPanel;
    public CGInfoPanelController infoPanelController;
    public CGTopPanel topPanel;
    public ModalController modalWindow;
    public CGDaylyAchievmentNotify achievmentNotify;
    public CGDeathPhoto deathPhoto;

    private Queue<AchievmentInfo> achievmentsQueue = new Queue<AchievmentInfo>();

    public void SetChild(GameObject go, bool worldPositionStays = false) {
        go.transform.SetParent(transform, worldPositionStays);
    }

    // Touches act on the hero only while the game is started.
    public bool onTouchDown() {
        return GameController.Instance.getCurrentGameState() == gameState.gameStarted;
    }

    public bool onTouchUp() {
        return GameController.Instance.getCurrentGameState() == gameState.gameStarted;
    }

    public void RefreshGameView() {
        infoPanelController.Refresh();
        adsCoinsScreen.Refresh();
        topPanel.UpdateBestScore();
        topPanel.UpdateScore();
        topPanel.UpdateCoins(SaveManager.playersDataSave.CoinsCount);
    }

    // An achievement waits while the notice is busy.
    public void ShowAchievment(AchievmentInfo info) {
        achievmentsQueue.Enqueue(info);
        if (!achievmentNotify.IsBusy()) {
            achievmentNotifyAnimationFinished();
        }
    }

    public void achievmentNotifyAnimationFinished() {
        if (achievmentsQueue.Count > 0) {
            achievmentNotify.Show(this, achievmentsQueue.Dequeue());
        }
    }
}
