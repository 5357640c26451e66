using UnityEngine;

public class AchievmentsManager : MonoBehaviour {

    public TasksManager tasksManager = new TasksManager();

    public AchievmentInfo videoSharedAchievment = new AchievmentInfo("video_shared", "achievment_video_shared");

    public void ShowBestScore() {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievments() {
        Social.ShowAchievementsUI();
    }

    // Reported on every share; shown in the notice only the first time.
    public void VideoShared() {
        // 100.0 is full progress, and it is reported on every share, not only the first.
        Social.ReportProgress(videoSharedAchievment.id, 100.0, ProgressReported);
        if (SaveManager.playersDataSave.VideoSharedShown) {
            return;
        }
        // The flag is saved before the notice, so the notice is shown once per save file.
        SaveManager.playersDataSave.VideoSharedShown = true;
        SaveManager.Instance.playersData.SaveData();
        GameController.Instance.canvasGame.ShowAchievment(videoSharedAchievment);
    }

    private void ProgressReported(bool success) {
        Debug.Log("Achievement reported - " + success);
    }
}
