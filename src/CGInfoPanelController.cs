/*
 * Shows the current mission's text, progress and reward, and runs the claim sequence once the
 * mission is complete. Claiming fetches the next task, spawns coins and blocks touches; a second
 * later RewardMission plays the hide clip with showNewTask set, and FinishHideAnimation shows the
 * new task and turns touches back on. isHiden and CancelInvoke in Hide keep delayed steps from
 * reopening or refilling a panel that was hidden in between, and inAction blocks a second claim
 * until the info is refreshed.
 */
using UnityEngine;

using MiniJSON;

using I2.Loc;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CGInfoPanelController : MonoBehaviour
{
	public TMPro.TextMeshProUGUI taskString;
	public TMPro.TextMeshProUGUI currentValueString;
	public TMPro.TextMeshProUGUI totalValueString;
	public TMPro.TextMeshProUGUI rewardAmountString;

	public Animator rewardButton;
    public Button backButton;
    public int needMissionPassNumber = 0;

    public heroType missionPassedHero;


    public RectTransform flashPanel;
	public Animator flashButtonAnimator;

	/// <summary>
	/// Set only by RewardMission, so FinishHideAnimation reopens the panel just after a claim and
	/// not after an ordinary hide.
	/// </summary>
	private bool showNewTask = false;
	private bool shouldWarn = false;
	
	public AudioClip showButton;


	public Animator topFlash;
	public Animator bottomFlash;

	private bool isHiden;
	private bool inAction =false;


	public void Show(bool shouldAnimate, bool shouldWarn, float delay)
	{
		isHiden = false;
		this.gameObject.SetActive(true);
		if(shouldAnimate)
		{
			
			Invoke("ShowAnimation", delay);
			
		}else
		{
			UpdateInfos();
		}

		// The flag is stored after the Invoke call; this still works because Invoke never runs
		// ShowAnimation within the call, even with a zero delay.
		this.shouldWarn = shouldWarn;
		showNewTask = false;
	}

	public void Refresh()
	{
		// Toggling the object off and on resets its Animator; unless hidden, the show clip is then
		// jumped to its end (normalized time 1) so the panel appears fully open without animating.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);


		if(isHiden) return;

		this.gameObject.GetComponent<Animator>().Play("TasksPanelShow",0,1);
	}

	public void ShowAnimation()
	{

		// Text is filled 0.1 s after the clip starts, a call Hide's CancelInvoke can still drop.
		Invoke("UpdateInfos", 0.1f);	

		if(isHiden) return;

		// The warning clip plays only when the caller asked for a warning and the task is already
		// completed.
		if(shouldWarn&& GameController.Instance.achievmentsManager.tasksManager.isTaskCompleted())
		{			
			this.gameObject.GetComponent<Animator>().Play("TasksPanelShow");
		}else
		{
			this.gameObject.GetComponent<Animator>().Play("TasksPanelShowNotWarn");
		}
	}

	void FlashButtonDelayed()
	{
		if(GameController.Instance.achievmentsManager.tasksManager.isTaskCompleted())
		{
			flashButtonAnimator.SetInteger("State", 1);
		}else
		{
			flashButtonAnimator.SetInteger("State", 0);
		}
	}

	void UpdateInfos()
	{

        TaskInfo taskInfo = GameController.Instance.achievmentsManager.tasksManager.GetCurrentTask();

        taskString.text = GameController.Instance.achievmentsManager.tasksManager.getCurrentTaskStrings();

        rewardAmountString.text = GameController.Instance.achievmentsManager.tasksManager.GetRewardAmount().ToString();

        currentValueString.text = taskInfo.currentValue.ToString();
        totalValueString.text = taskInfo.totalValue.ToString();
        
        // Reward button and back button are tied together: back is usable only while there is a
        // reward to claim.
        if(GameController.Instance.achievmentsManager.tasksManager.isTaskCompleted())
        {
            topFlash.gameObject.SetActive(true);
            bottomFlash.gameObject.SetActive(true);

            rewardButton.gameObject.SetActive(true);
            backButton.interactable = true;
        } else {
            backButton.interactable = false;
            rewardButton.gameObject.SetActive(false);
            topFlash.gameObject.SetActive(false);
            bottomFlash.gameObject.SetActive(false);

        }        

        // Clearing inAction here is what allows the next claim.
        inAction = false;

    }

	public void Hide(bool shouldAnimate)
	{
		isHiden = true;
		CancelInvoke();

		 // Hide always pushes the panel to x = -1500, keeping its y, before choosing between an
		 // instant or animated hide.
		 gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1500, gameObject.GetComponent<RectTransform>().anchoredPosition.y);
        if (!shouldAnimate)
		{
			this.gameObject.SetActive(false);
			// No hide animation will end, so its end runs now and turns touches back on after a
			// reward whose RewardMission was cancelled above.
			FinishHideAnimation();
		}else
		{
			this.gameObject.GetComponent<Animator>().Play("TasksPanelHide");
		}
	}

	public void buttonActionPressed()
	{


        if (!rewardButton.gameObject.activeSelf)
        {
            return;
        }

        if (inAction)
        {
            return;
        }

		inAction = true;

		flashButtonAnimator.SetInteger("State", 0);

        //spawn coin

        Statistics.SendEvent("MISSIONS", "Comlete task",
            GameController.Instance.achievmentsManager.tasksManager.getCurrentTaskStrings(), 0);

        int coinsAmount = GameController.Instance.achievmentsManager.tasksManager.getNewTask();

        // Lottery mode is chosen when the reward would bring the balance to 100 or more, e.g. 80
        // held plus a 25-coin reward gives 105.
        if(coinsAmount + SaveManager.playersDataSave.CoinsCount >= 100 && GameController.Instance.canvasGame.adsCoinsScreen.isEnoghItems()) {
            GameController.Instance.canvasGame.adsCoinsScreen.ChangeToLotteryMode();
        }
        
        CoinGenerator.Instance.GenerateCoin(rewardButton.gameObject.transform.position, coinsAmount, true, true);


        this.Invoke("RewardMission", 1);


        // Touches stay off until FinishHideAnimation runs.
        GameController.Instance.touchController.touchesEnabled = false;
	}


	public void RewardMission()
	{
		
		this.gameObject.GetComponent<Animator>().Play("TasksPanelHide");
		
		showNewTask = true;
		

        Debug.Log("missionsPassed = " + GameController.Instance.achievmentsManager.tasksManager.missionsPassed);


        // These reflect the newly fetched task, which may already be complete.
        rewardButton.gameObject.SetActive(GameController.Instance.achievmentsManager.tasksManager.isTaskCompleted());

        rewardButton.SetBool("PressMe", GameController.Instance.achievmentsManager.tasksManager.isTaskCompleted());

    }
    

    public void FinishHideAnimation()
	{
		if(showNewTask)
		{
			if(!isHiden) this.gameObject.GetComponent<Animator>().Play("TasksPanelShowNotWarn");
			UpdateInfos();
		}

		showNewTask = false;

		// Runs on every hide end, so touches are restored even when no new task was shown.
		GameController.Instance.touchController.touchesEnabled = true;

	}

	public void ShowFinished()
	{
		FlashButtonDelayed();
	}

	public void PlayFlashAudio()
	{
		GameController.Instance.audioController.playAudio(gameObject, showButton, true);
	}


}
