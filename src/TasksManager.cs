using UnityEngine;

// Missions: play a number of games. After the last task the list starts again.
public class TasksManager {

    private static readonly int[] gamesToPlay = new int[] { 3, 5, 10 };
    private static readonly int[] rewards = new int[] { 50, 75, 100 };

    private int currentIndex {
        get { return missionsPassed % gamesToPlay.Length; }
    }

    public int missionsPassed {
        get { return SaveManager.playersDataSave.missionsPassed; }
    }

    public TaskInfo GetCurrentTask() {
        int total = gamesToPlay[currentIndex];
        return new TaskInfo(Mathf.Min(SaveManager.playersDataSave.TaskProgress, total), total);
    }

    // Term "task_play_N": the localised text of the task.
    public string getCurrentTaskStrings() {
        return I2.Loc.ScriptLocalization.Get("task_play_" + gamesToPlay[currentIndex]);
    }

    public int GetRewardAmount() {
        return rewards[currentIndex];
    }

    public bool isTaskCompleted() {
        return SaveManager.playersDataSave.TaskProgress >= gamesToPlay[currentIndex];
    }

    public void GamePlayed() {
        SaveManager.playersDataSave.TaskProgress++;
    }

    // Moves to the next task and returns the reward of the finished one.
    public int getNewTask() {
        int reward = GetRewardAmount();
        SaveManager.playersDataSave.missionsPassed++;
        SaveManager.playersDataSave.TaskProgress = 0;
        SaveManager.Instance.playersData.SaveData();
        return reward;
    }
}
