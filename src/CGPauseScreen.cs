/*
 * Pause overlay that shows the current mission's progress and reward, then resumes the game after
 * a 3-2-1 countdown timed in real seconds. Show refuses to open during the tutorial and calls
 * Reset, which stops any countdown still running and restores the resume button.
 * ResumeButtonPressed starts the countdown coroutine, which waits with WaitForRealTime because
 * game time is paused, then resumes the game, hides the panel and fades the music back in.
 */
using UnityEngine;
using System.Collections;

using I2.Loc;
using UnityEngine.UI;

public class CGPauseScreen : MonoBehaviour {

	public TMPro.TextMeshProUGUI resumeCounter;
	public Button resumeButton;

	public AudioClip resumeSound;

    //mission stuff

    public TMPro.TextMeshProUGUI missionTitle;
    public TMPro.TextMeshProUGUI completedValue;
    public TMPro.TextMeshProUGUI totalValue;
    public TMPro.TextMeshProUGUI rewardValue;


    public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void Show()
	{
		//в туториале выход из паузы запрещен

		if(GameController.Instance.roadGenerator.genTutorial()) return;

		Reset();

		this.gameObject.SetActive(true);

		resumeCounter.gameObject.SetActive(false);
		resumeButton.gameObject.SetActive(true);

		GameController.Instance.audioController.FadeOutMusic();



        TaskInfo taskInfo = GameController.Instance.achievmentsManager.tasksManager.GetCurrentTask();

        missionTitle.text = GameController.Instance.achievmentsManager.tasksManager.getCurrentTaskStrings();

        rewardValue.text = GameController.Instance.achievmentsManager.tasksManager.GetRewardAmount().ToString();

        completedValue.text = taskInfo.currentValue.ToString();
        totalValue.text = taskInfo.totalValue.ToString();

    }

    public void ResumeGame()
    {
        // Resumes directly only when the panel is not open; while it is open the countdown is the
        // only way out.
        if (!gameObject.activeSelf)
        {
            GameController.Instance.Resume();
        }        
    }

	public void ResumeButtonPressed()
	{
		resumeButton.gameObject.SetActive(false);
		resumeCounter.gameObject.SetActive(false);

		StartCoroutine(Resume());
	}

	/// <summary>
	/// The whole countdown takes 0.2 s plus three rounds of 0.5 s shown and 0.2 s hidden, so 2.3 s
	/// in total.
	/// </summary>
	IEnumerator Resume()
	{
		resumeCounter.gameObject.SetActive(false);

		
		yield return StartCoroutine( WaitForRealTime(0.2f));
		
		GameController.Instance.audioController.playAudio(null,resumeSound, true);
		
		resumeCounter.text = "3";
		resumeCounter.gameObject.SetActive(true);
		
		yield return StartCoroutine( WaitForRealTime(0.5f));
		
		resumeCounter.gameObject.SetActive(false);
		
		yield return StartCoroutine( WaitForRealTime(0.2f));
		
		resumeCounter.text = "2";
		resumeCounter.gameObject.SetActive(true);
		
		yield return StartCoroutine( WaitForRealTime(0.5f));
		
		resumeCounter.gameObject.SetActive(false);
		
		yield return StartCoroutine( WaitForRealTime(0.2f));
		
		resumeCounter.text = "1";
		resumeCounter.gameObject.SetActive(true);
		
		yield return StartCoroutine( WaitForRealTime(0.5f));
		
		resumeCounter.gameObject.SetActive(false);
		
		yield return StartCoroutine( WaitForRealTime(0.2f));
		
		GameController.Instance.Resume();
		Hide();
		
		GameController.Instance.audioController.FadeInMusic();
		
		
	}
	
	
	/// <summary>
	/// Suspend coroutine execution for the given amount of seconds using unscaled time
	/// </summary>
	/// <description>
	/// This uses Time.realtimeSinceStartup, and is therefore 
	/// unaffected by Timescale, and can be used to create pauses in gameplay. 
	/// </description>
	/// <param name="delay"></param>
	/// <returns></returns>
	public static IEnumerator WaitForRealTime(float delay)
	{
		// The outer loop runs once because of the break; the inner loop yields one frame at a time
		// until the end time passes, and a delay of zero or less ends without yielding.
		while(true)
		{
			float pauseEndTime = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
			break;
		}
	}

	void Reset()
	{
		GameController.Instance.audioController.stopSound(null);

		// Stopping all coroutines also ends the nested WaitForRealTime waits, so a countdown cut
		// off by a new Show never resumes the game.
		StopAllCoroutines();
		//скрываем обратный счет 
		resumeCounter.gameObject.SetActive(false);
		resumeButton.gameObject.SetActive(true);
		
	}

}
