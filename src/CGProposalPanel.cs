/*
 * Runs a post-game offer panel that rotates between watching a rewarded ad, sharing to Facebook or
 * Twitter, playing the lottery and rating the game. Show calls Init once, has CheckAvailableModes
 * build a candidate list, picks one entry at random, and has SetMode restyle the panel. Pressing
 * the take button runs SetActionByMode, whose callbacks save progress, grant coins, and then
 * either hide the panel or switch it to the lottery. Per-mode counters are raised on every Show
 * and reset when that mode is displayed, which sets how often each offer comes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CGProposalPanel : MonoBehaviour, IAds
{
	/// <summary>
	/// Mode being displayed and acted on; Empty means the panel is hidden, and HideAnimated sets it
	/// back to Empty.
	/// </summary>
	private ProposalMode currentMode;

	/// <summary>
	/// Null until CheckAvailableModes first runs, so GetRandomAvailableMode must only be called
	/// after it, as Show does.
	/// </summary>
	private List<ProposalMode> AvailableModes;

	private bool isConnectedFacebook;

	private bool isWatchedAds;

	/// <summary>
	/// Loaded from the save in Init; once true, CheckAvailableModes never offers FacebookShare
	/// again.
	/// </summary>
	private bool isFacebookShared;

	private bool isTwitterShared;

	private bool isRecorded;

	public Button takeButton;

	public Button backButton;

	public TextMeshProUGUI proposalText;

	public TextMeshProUGUI rewardAmountText;

	public Image coinsImage;

	public Image panelImage;

	public Image buttonImage;

	public Image additionalImage1;

	public Image additionalImage2;

	public Color GoldModeColor;

	public Color WatchAdsModeColor;

	public Color FacebookModeColor;

	public Color TwitterModeColor;

	public Color RecordModeColor;

	public Color LotteryModeColor;

	public Color RateModeColor;

	public Sprite WatchAdsIcon;

	public Sprite FacebookIcon;

	public Sprite TwitterIcon;

	public Sprite RecordIcon;

	public Sprite GiftIcon;

	public Sprite LotteryIcon;

	public Sprite RateIcon;

	public RectTransform flashPanel;

	public Animator flashButtonAnimator;

	/// <summary>
	/// True while a request is pending; callbacks clear it so the 10-second WaitTimeout leaves the
	/// waiting panel alone if the reply already came.
	/// </summary>
	private bool shouldHideWaitingPanel;

	/// <summary>
	/// Counts Show calls since WatchAds was last displayed: SetMode resets it to 0 and the end of
	/// Show adds 1. It is compared with minShowAdsCount (may offer) and maxShowAdsCount (forces the
	/// offer).
	/// </summary>
	private int showAdsCounts;

	private int showLotteryCounts;

	private int showSocialCounts;

	private int showRateCounts;

	private bool isInited;

	private bool warnAnimation;

	/// <summary>
	/// Total games played needed before the free-gift lottery branch of CheckAvailableModes can
	/// apply.
	/// </summary>
	public int GamesToShowFreeGift = 3;

	/// <summary>
	/// With min 2 and max 5: the Show that displays the ad leaves the counter at 1, the next Show
	/// sees 1 (not eligible), the one after sees 2 (eligible), and the sixth sees 6 and forces the
	/// ad.
	/// </summary>
	public int minShowAdsCount = 2;

	public int maxShowAdsCount = 5;

	public int minShowLotteryCount = 1;

	public int maxShowLotteryCount = 3;

	public int minShowSocialCounts = 2;

	public int minShowRateCount = 2;

	public AudioClip showButton;

	public Animator topFlash;

	public Animator bottomFlash;

	/// <summary>
	/// Set true by Init and false at the end of every Show, so only the first Show gets the
	/// ad-first branch.
	/// </summary>
	public bool firstShow;

	/// <summary>
	/// Blocks repeated taps until Show, ChangeToLotteryMode or a no-connection path clears it.
	/// </summary>
	private bool buttonPressed;

	/// <summary>
	/// Coin reward of the last successful share, stored for ShowSocialReward, which runs 0.5 s
	/// later.
	/// </summary>
	private int rewardShare;

	/// <summary>
	/// Ads count as watched today when the saved timestamp is at or after the current day stamp.
	/// Counters start at their minimums, so every counter-gated mode can be offered on the first
	/// Show.
	/// </summary>
	private void Init()
	{
		firstShow = true;
		isConnectedFacebook = true;
		isWatchedAds = SaveManager.playersDataSave.ProposalWatchedAdsTimestamp >= GameTimer.getCurrentDayTimeStamp();
		isFacebookShared = SaveManager.playersDataSave.isProposalFacebookShared;
		isTwitterShared = SaveManager.playersDataSave.isProposalTwitterShared;
		isRecorded = true;
		showAdsCounts = minShowAdsCount;
		showLotteryCounts = minShowLotteryCount;
		showSocialCounts = minShowSocialCounts;
		showRateCounts = minShowRateCount;
		isInited = true;
	}

	/// <summary>
	/// Counts hero and vehicle shop entries that are not enabled, not locked and have a category
	/// below 10. The vehicle loop also skips the entry with localIDIndex 22. Returns true when
	/// there is at least one.
	/// </summary>
	public bool isEnoghItems()
	{
		int itemsCount = 0;
		for (int i = 0; i < SaveManager.Instance.HeroItemsShop.getPInfoCount(); i++)
		{
			GMProductInfo pInfo = SaveManager.Instance.HeroItemsShop.getPInfo(i);
			if (!pInfo.enabled && pInfo.category < 10 && !pInfo.locked)
			{
				itemsCount++;
			}
		}
		for (int j = 0; j < SaveManager.Instance.VehicleItemsShop.getPInfoCount(); j++)
		{
			GMProductInfo pInfo = SaveManager.Instance.VehicleItemsShop.getPInfo(j);
			if (!pInfo.enabled && pInfo.category < 10 && !pInfo.locked && pInfo.localIDIndex - 1 != 21)
			{
				itemsCount++;
			}
		}
		Debug.LogError("[Proposal] Items count - " + itemsCount);
		if (itemsCount >= 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A balance equal to the ticket price counts as enough.
	/// </summary>
	public bool isEnoghtCoins()
	{
		return SaveManager.playersDataSave.CoinsCount >= SaveManager.fuseDataSave.LotteryTicketPrice;
	}

	/// <summary>
	/// Builds the candidate list as a priority chain: each of the first five branches adds exactly
	/// one mode, which forces it. Only the final branch builds a mixed pool, and it falls back to
	/// Empty, so the list is never empty afterwards.
	/// </summary>
	public void CheckAvailableModes()
	{
		if (AvailableModes == null)
		{
			AvailableModes = new List<ProposalMode>();
		}
		AvailableModes.Clear();
		// Gold mode overrides everything; SetMode turns this WatchAds entry into the gold-mode
		// banner, not an ad offer.
		if (SaveManager.playersDataSave.isGoldMode)
		{
			AvailableModes.Add(ProposalMode.WatchAds);
		}
		else if (!SaveManager.playersDataSave.FreeGiftTaken && SaveManager.playersDataSave.gamesPlayed >= GamesToShowFreeGift && isEnoghtCoins() && isEnoghItems())
		{
			// Free-gift lottery: gift not yet taken, enough games played, ticket affordable and at
			// least one item available.
			AvailableModes.Add(ProposalMode.LoteryPlay);
		}
		else if (firstShow && AdManager.Instance.CheckShowRewardedVideo())
		{
			// Ad first, but only on the first Show after Init and only when a rewarded video is
			// available.
			AvailableModes.Add(ProposalMode.WatchAds);
		}
		else if (showLotteryCounts > maxShowLotteryCount && isEnoghItems() && isEnoghtCoins())
		{
			// Lottery is overdue (counter above maxShowLotteryCount) and its requirements hold.
			AvailableModes.Add(ProposalMode.LoteryPlay);
		}
		else if (showAdsCounts > maxShowAdsCount && AdManager.Instance.CheckShowRewardedVideo())
		{
			// Ad is overdue (counter above maxShowAdsCount) and a video is available.
			AvailableModes.Add(ProposalMode.WatchAds);
		}
		else
		{
			// Social offers need an unused share, the platform share available, enough Shows since
			// the last social offer, more than 15 total games and more than one game this session.
			if (!isFacebookShared && SocialController.Instance.IsFacebookShareAvailable && showSocialCounts >= minShowSocialCounts && SaveManager.playersDataSave.gamesPlayed > 15 && GameController.Instance.SessionGamesPlayed > 1)
			{
				AvailableModes.Add(ProposalMode.FacebookShare);
			}
			if (AdManager.Instance.CheckShowRewardedVideo() && showAdsCounts >= minShowAdsCount)
			{
				AvailableModes.Add(ProposalMode.WatchAds);
			}
			if (!isTwitterShared && SocialController.Instance.IsTwitterShareAvailable && showSocialCounts >= minShowSocialCounts && SaveManager.playersDataSave.gamesPlayed > 15 && GameController.Instance.SessionGamesPlayed > 1)
			{
				AvailableModes.Add(ProposalMode.TwitterShare);
			}
			if (isEnoghItems() && isEnoghtCoins() && showLotteryCounts >= minShowLotteryCount)
			{
				AvailableModes.Add(ProposalMode.LoteryPlay);
			}
			// Float division of level points by best points: 700/1000 = 0.7 passes, 600/1000 = 0.6
			// does not.
			if (!SaveManager.playersDataSave.alreadyRated && (float)SaveManager.playersDataSave.LevelPoints / SaveManager.playersDataSave.BestPoints > 0.6f && SaveManager.playersDataSave.gamesPlayed > 15 && showRateCounts >= minShowRateCount)
			{
				AvailableModes.Add(ProposalMode.Rate);
			}
			if (AvailableModes.Count == 0)
			{
				AvailableModes.Add(ProposalMode.Empty);
			}
		}
	}

	public ProposalMode GetRandomAvailableMode()
	{
		if (AvailableModes.Count > 0)
		{
			// Range with int arguments excludes the upper bound, so each index 0..Count-1 is
			// equally likely.
			int index = UnityEngine.Random.Range(0, AvailableModes.Count);
			return AvailableModes[index];
		}
		return ProposalMode.Empty;
	}

	/// <summary>
	/// Switches to the lottery offer after a reward makes the ticket affordable. CancelInvoke drops
	/// any pending HideAnimated. A hidden panel is shown again in lottery style; a visible one
	/// plays AdsPanelChange and relies on changeModeAnimation to apply the lottery styling.
	/// </summary>
	public void ChangeToLotteryMode()
	{
		if (currentMode != ProposalMode.LoteryPlay && isEnoghItems() && isEnoghItems())
		{
			CancelInvoke();
			buttonPressed = false;
			if (currentMode == ProposalMode.Empty)
			{
				currentMode = ProposalMode.LoteryPlay;
				gameObject.SetActive(true);
				SetMode(ProposalMode.LoteryPlay);
				gameObject.GetComponent<Animator>().Play("AdsPanelShow");
			}
			else
			{
				currentMode = ProposalMode.LoteryPlay;
				gameObject.GetComponent<Animator>().Play("AdsPanelChange");
			}
		}
	}

	/// <summary>
	/// Resets shared layout first (button x at 320, extra images off, icon 70x70), so leftovers
	/// from the previous mode do not persist. Examples are Rate's 180 offset and the lottery's
	/// 120-wide icon. Also resets the displayed mode's counter. Empty hides at once without
	/// animation.
	/// </summary>
	public void SetMode(ProposalMode curMode)
	{
		takeButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(320f, takeButton.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		additionalImage1.enabled = false;
		additionalImage2.enabled = false;
		buttonImage.rectTransform.sizeDelta = new Vector2(70f, 70f);
		switch (curMode)
		{
		case ProposalMode.FacebookConnect:
			setFacebookConnectMode();
			showSocialCounts = 0;
			break;
		case ProposalMode.WatchAds:
			if (SaveManager.playersDataSave.isGoldMode)
			{
				setGoldMode();
			}
			else
			{
				setWatchAdsMode();
			}
			showAdsCounts = 0;
			break;
		case ProposalMode.FacebookShare:
			setFacebookShareMode();
			showSocialCounts = 0;
			break;
		case ProposalMode.TwitterShare:
			setTwitterShareMode();
			showSocialCounts = 0;
			break;
		case ProposalMode.Record:
			break;
		case ProposalMode.LoteryPlay:
			setLoteryMode();
			showLotteryCounts = 0;
			break;
		case ProposalMode.Rate:
			setRateMode();
			showRateCounts = 0;
			break;
		case ProposalMode.Empty:
			Hide(false);
			break;
		}
	}

	/// <summary>
	/// Reward modes get an active flash tinted yellow, Rate gets a white flash, and any other mode
	/// switches the flashes off.
	/// </summary>
	private void ShowButtonAnimation()
	{
		switch (currentMode)
		{
		case ProposalMode.FacebookConnect:
		case ProposalMode.WatchAds:
		case ProposalMode.FacebookShare:
		case ProposalMode.TwitterShare:
		case ProposalMode.LoteryPlay:
			flashButtonAnimator.SetInteger("State", 1);
			topFlash.gameObject.SetActive(true);
			bottomFlash.gameObject.SetActive(true);
			bottomFlash.GetComponent<RawImage>().color = new Color(1f, 0.9f, 0f, 1f);
			topFlash.GetComponent<RawImage>().color = new Color(1f, 0.9f, 0f, 1f);
			break;
		case ProposalMode.Rate:
			flashButtonAnimator.SetInteger("State", 1);
			topFlash.gameObject.SetActive(true);
			bottomFlash.gameObject.SetActive(true);
			bottomFlash.GetComponent<RawImage>().color = Color.white;
			topFlash.GetComponent<RawImage>().color = Color.white;
			break;
		default:
			flashButtonAnimator.SetInteger("State", 0);
			topFlash.gameObject.SetActive(false);
			bottomFlash.gameObject.SetActive(false);
			Debug.Log("NO FLASH");
			break;
		}
	}

	/// <summary>
	/// Social actions check connectivity first; when offline they show a modal and clear
	/// buttonPressed so the player can tap again. Otherwise they show the waiting panel, start the
	/// 10-second timeout, and send the request with a completion callback.
	/// </summary>
	public void SetActionByMode(ProposalMode curMode)
	{
		switch (curMode)
		{
		case ProposalMode.FacebookConnect:
			if (!IAPManager.IsConnected("http://www.google.com"))
			{
				GameController.Instance.canvasGame.modalWindow.Show(I2.Loc.ScriptLocalization.Get("modal_bad_internet_connection"), null, I2.Loc.ScriptLocalization.Get("modal_ok"), null, null, null, new Color(1f, 0.26f, 0.52f, 1f));
				buttonPressed = false;
				break;
			}
			shouldHideWaitingPanel = true;
			GameController.Instance.canvasGame.waitingPanel.Show();
			StartCoroutine(WaitTimeout(hideWaitingPanel));
			SocialController.Instance.ConnectFacebook(connectFacebookCompleted);
			break;
		case ProposalMode.WatchAds:
			// In gold mode nothing is started; setGoldMode has already hidden the take button.
			if (!SaveManager.playersDataSave.isGoldMode)
			{
				shouldHideWaitingPanel = true;
				GameController.Instance.canvasGame.waitingPanel.Show();
				AdManager.Instance.ShowRewardedVideo(showAdsCompletedSucessfully, showAdsFailed);
				StartCoroutine(WaitTimeout(hideWaitingPanel));
			}
			break;
		case ProposalMode.FacebookShare:
			if (!IAPManager.IsConnected("http://www.google.com"))
			{
				GameController.Instance.canvasGame.modalWindow.Show(I2.Loc.ScriptLocalization.Get("modal_bad_internet_connection"), null, I2.Loc.ScriptLocalization.Get("modal_ok"), null, null, null, new Color(1f, 0.26f, 0.52f, 1f));
				buttonPressed = false;
				break;
			}
			shouldHideWaitingPanel = true;
			GameController.Instance.canvasGame.waitingPanel.Show();
			StartCoroutine(WaitTimeout(hideWaitingPanel));
			SocialController.Instance.PostFacebook(SaveManager.gameUrl, SaveManager.gameUrl, null, facebookSharedCompleted);
			break;
		case ProposalMode.TwitterShare:
			if (!IAPManager.IsConnected("http://www.google.com"))
			{
				GameController.Instance.canvasGame.modalWindow.Show(I2.Loc.ScriptLocalization.Get("modal_bad_internet_connection"), null, I2.Loc.ScriptLocalization.Get("modal_ok"), null, null, null, new Color(1f, 0.26f, 0.52f, 1f));
				buttonPressed = false;
				break;
			}
			shouldHideWaitingPanel = true;
			GameController.Instance.canvasGame.waitingPanel.Show();
			StartCoroutine(WaitTimeout(hideWaitingPanel));
			SocialController.Instance.PostTwitter(twitterSharedCompleted);
			break;
		case ProposalMode.Record:
			break;
		case ProposalMode.LoteryPlay:
		{
			// Ends the current game, then creates the TicketsPanel prefab from Resources under the
			// game canvas. The splash screen calls luckyTicket.Load at its load point and
			// luckyTicket.Show when it finishes.
			GameController.Instance.EndGame(false);
			GameObject ticketsPanelPrefab = Resources.Load<GameObject>("TicketsPanel");
			CGLuckyTicket luckyTicket = Instantiate(ticketsPanelPrefab).GetComponent<CGLuckyTicket>();
			GameController.Instance.canvasGame.SetChild(luckyTicket.gameObject, true);
			GameController.Instance.canvasGame.splashScreen.Show(luckyTicket.Show, luckyTicket.Load);
			break;
		}
		case ProposalMode.Rate:
			// Opens the rate page after 0.1 s, saves the rated flag at once (so Rate is never
			// offered again), and hides after 1 s.
			Invoke("RateURL", 0.1f);
			SaveManager.playersDataSave.alreadyRated = true;
			SaveManager.Instance.playersData.SaveData();
			Invoke("HideAnimated", 1f);
			break;
		}
	}

	private void RateURL()
	{
		Application.OpenURL(SaveManager.rateURL);
	}

	/// <summary>
	/// Only the lottery style widens the icon to 120x70 and turns on the extra images; SetMode
	/// turns them off again for other modes.
	/// </summary>
	private void setLoteryMode()
	{
		backButton.interactable = true;
		takeButton.gameObject.SetActive(true);
		coinsImage.gameObject.SetActive(false);
		proposalText.text = I2.Loc.ScriptLocalization.Get("mission_lottery");
		rewardAmountText.text = string.Empty;
		panelImage.color = LotteryModeColor;
		buttonImage.sprite = LotteryIcon;
		buttonImage.rectTransform.sizeDelta = new Vector2(120f, 70f);
		additionalImage1.enabled = true;
		additionalImage2.enabled = true;
	}

	/// <summary>
	/// Only the rate style moves the take button to x 180.
	/// </summary>
	private void setRateMode()
	{
		backButton.interactable = true;
		takeButton.gameObject.SetActive(true);
		coinsImage.gameObject.SetActive(false);
		takeButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(180f, takeButton.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		proposalText.text = I2.Loc.ScriptLocalization.Get("rate_rateus");
		rewardAmountText.text = string.Empty;
		panelImage.color = RateModeColor;
		buttonImage.sprite = RateIcon;
		buttonImage.rectTransform.sizeDelta = new Vector2(70f, 70f);
	}

	private void setWatchAdsMode()
	{
		takeButton.gameObject.SetActive(true);
		backButton.interactable = true;
		coinsImage.gameObject.SetActive(true);
		proposalText.text = I2.Loc.ScriptLocalization.Get("mission_watch_ad_desc");
		// Shows the configured multiplier with an "x" prefix, e.g. 2 becomes "x2".
		rewardAmountText.text = "x" + SaveManager.fuseDataSave.CoinsGenGoldModeMoreKoef.ToString();
		panelImage.color = WatchAdsModeColor;
		buttonImage.sprite = WatchAdsIcon;
	}

	/// <summary>
	/// Restyles the panel for the current mode. WatchAds is always styled as gold mode here, since
	/// the ad success handler turns on gold mode before it plays AdsPanelChange.
	/// </summary>
	public void changeModeAnimation()
	{
		if (currentMode == ProposalMode.WatchAds)
		{
			setGoldMode();
		}
		if (currentMode == ProposalMode.LoteryPlay)
		{
			setLoteryMode();
		}
	}

	/// <summary>
	/// Hides the take button and disables back, so the gold-mode panel offers no action.
	/// </summary>
	private void setGoldMode()
	{
		takeButton.gameObject.SetActive(false);
		backButton.interactable = false;
		coinsImage.gameObject.SetActive(false);
		proposalText.text = I2.Loc.ScriptLocalization.Get("mission_watch_ad_gold_mode");
		rewardAmountText.text = string.Empty;
		panelImage.color = GoldModeColor;
		buttonImage.sprite = WatchAdsIcon;
		bottomFlash.GetComponent<RawImage>().color = Color.white;
		topFlash.GetComponent<RawImage>().color = Color.white;
	}

	private void setFacebookConnectMode()
	{
		takeButton.gameObject.SetActive(true);
		backButton.interactable = true;
		coinsImage.gameObject.SetActive(true);
		proposalText.text = I2.Loc.ScriptLocalization.Get("mission_connect_facebook_desc");
		rewardAmountText.text = SaveManager.fuseDataSave.RewardConnectedFacebook.ToString();
		panelImage.color = FacebookModeColor;
		buttonImage.sprite = FacebookIcon;
	}

	private void setFacebookShareMode()
	{
		takeButton.gameObject.SetActive(true);
		backButton.interactable = true;
		coinsImage.gameObject.SetActive(true);
		proposalText.text = I2.Loc.ScriptLocalization.Get("mission_post_facebook_desc");
		rewardAmountText.text = SaveManager.fuseDataSave.RewardFacebookShared.ToString();
		panelImage.color = FacebookModeColor;
		buttonImage.sprite = FacebookIcon;
	}

	private void setTwitterShareMode()
	{
		takeButton.gameObject.SetActive(true);
		backButton.interactable = true;
		coinsImage.gameObject.SetActive(true);
		proposalText.text = I2.Loc.ScriptLocalization.Get("mission_post_twitter_desc");
		rewardAmountText.text = SaveManager.fuseDataSave.RewardTwitterShared.ToString();
		panelImage.color = TwitterModeColor;
		buttonImage.sprite = TwitterIcon;
	}

	private void setRecordMode()
	{
		takeButton.gameObject.SetActive(true);
		backButton.interactable = true;
		proposalText.text = "Record your game";
		panelImage.color = RecordModeColor;
		buttonImage.sprite = RecordIcon;
	}

	/// <summary>
	/// Entry point for the take button: the buttonPressed guard makes each shown offer act only
	/// once, and the flash animator returns to Idle.
	/// </summary>
	public void multyPlyerButtonPressed()
	{
		if (!buttonPressed)
		{
			flashButtonAnimator.Play("Idle");
			buttonPressed = true;
			SetActionByMode(currentMode);
		}
	}

	/// <summary>
	/// Records today's stamp, turns on gold mode and plays the change animation. Clears
	/// shouldHideWaitingPanel so the pending timeout does nothing, then saves.
	/// </summary>
	public void showAdsCompletedSucessfully()
	{
		Debug.Log("sucess callback");
		isWatchedAds = true;
		SaveManager.playersDataSave.ProposalWatchedAdsTimestamp = GameTimer.getCurrentDayTimeStamp();
		gameObject.GetComponent<Animator>().Play("AdsPanelChange");
		SaveManager.playersDataSave.isGoldMode = true;
		GameController.Instance.canvasGame.waitingPanel.Hide();
		shouldHideWaitingPanel = false;
		Statistics.SendEvent("ADS", "Watch Rewarded Ad", "Success", 0);
		SaveManager.Instance.playersData.SaveData();
	}

	/// <summary>
	/// Hides the panel 1 s after a failed ad.
	/// </summary>
	public void showAdsFailed()
	{
		Debug.Log("fail callback");
		GameController.Instance.canvasGame.waitingPanel.Hide();
		shouldHideWaitingPanel = false;
		Invoke("HideAnimated", 1f);
	}

	/// <summary>
	/// Waits 10 s, then runs the action. Unity stops coroutines when the GameObject is deactivated,
	/// so Hide(false) drops a pending timeout.
	/// </summary>
	public IEnumerator WaitTimeout(Action timeoutAction)
	{
		yield return new WaitForSeconds(10f);
		timeoutAction();
	}

	private void hideWaitingPanel()
	{
		if (shouldHideWaitingPanel)
		{
			GameController.Instance.canvasGame.waitingPanel.Hide();
		}
	}

	/// <summary>
	/// If the reward would lift coins from below to at or above the ticket price and an item
	/// exists, switches to the lottery instead of hiding. Example: 80 coins + 50 reward with price
	/// 100 gives lottery; starting at 120 coins it hides. Coins are granted after the check, and a
	/// failure only logs.
	/// </summary>
	public void connectFacebookCompleted(bool result)
	{
		if (result)
		{
			Debug.Log("connect Facebook CompletedSucessfully");
			isConnectedFacebook = true;
			SaveManager.playersDataSave.isProposalConnectedFacebook = true;
			if (SaveManager.playersDataSave.CoinsCount + SaveManager.fuseDataSave.RewardConnectedFacebook >= SaveManager.fuseDataSave.LotteryTicketPrice && !isEnoghtCoins() && isEnoghItems())
			{
				ChangeToLotteryMode();
			}
			else
			{
				Invoke("HideAnimated", 1f);
			}
			CoinGenerator.Instance.GenerateCoin(takeButton.gameObject.transform.position, SaveManager.fuseDataSave.RewardConnectedFacebook, true, true);
		}
		else
		{
			Debug.Log("facebook Connect Failed");
		}
		shouldHideWaitingPanel = false;
		GameController.Instance.canvasGame.waitingPanel.Hide();
	}

	/// <summary>
	/// On success, stores the share flag and reward and shows the reward after 0.5 s; on failure,
	/// hides after 1 s.
	/// </summary>
	public void facebookSharedCompleted(bool result)
	{
		if (result)
		{
			Debug.Log("facebook Shared CompletedSucessfully");
			isFacebookShared = true;
			SaveManager.playersDataSave.isProposalFacebookShared = true;
			rewardShare = SaveManager.fuseDataSave.RewardFacebookShared;
			Invoke("ShowSocialReward", 0.5f);
		}
		else
		{
			Debug.Log("facebook Share Failed");
			Invoke("HideAnimated", 1f);
		}
		shouldHideWaitingPanel = false;
		GameController.Instance.canvasGame.waitingPanel.Hide();
	}

	public void twitterSharedCompleted(bool result)
	{
		if (result)
		{
			Debug.Log("twitter Share CompletedSucessfully");
			isTwitterShared = true;
			SaveManager.playersDataSave.isProposalTwitterShared = true;
			rewardShare = SaveManager.fuseDataSave.RewardTwitterShared;
			Invoke("ShowSocialReward", 0.5f);
		}
		else
		{
			Debug.Log("twitter Share Failed");
			Invoke("HideAnimated", 1f);
		}
		shouldHideWaitingPanel = false;
		GameController.Instance.canvasGame.waitingPanel.Hide();
	}

	/// <summary>
	/// Uses the same cross-the-ticket-price rule as connectFacebookCompleted, then spawns
	/// rewardShare coins from the take button.
	/// </summary>
	private void ShowSocialReward()
	{
		if (SaveManager.playersDataSave.CoinsCount + rewardShare >= SaveManager.fuseDataSave.LotteryTicketPrice && !isEnoghtCoins() && isEnoghItems())
		{
			ChangeToLotteryMode();
		}
		else
		{
			Invoke("HideAnimated", 1f);
		}
		CoinGenerator.Instance.GenerateCoin(takeButton.gameObject.transform.position, rewardShare, true, true);
	}

	/// <summary>
	/// Reapplies SetMode so texts and colors are refreshed, which also resets the current mode's
	/// counter.
	/// </summary>
	public void UpdateTexts()
	{
		SetMode(currentMode);
	}

	/// <summary>
	/// Toggling active restarts the Animator, and playing AdsPanelShow at normalized time 1 jumps
	/// to its end state, so a visible panel reappears fully shown.
	/// </summary>
	public void Refresh()
	{
		if (currentMode != ProposalMode.Empty)
		{
			gameObject.SetActive(false);
			gameObject.SetActive(true);
			gameObject.GetComponent<Animator>().Play("AdsPanelShow", 0, 1f);
		}
	}

	/// <summary>
	/// Activates with the Animator off, runs Init once, picks and styles a mode, and schedules
	/// ShowAnimation when asked. Counters rise after the mode is chosen, so they include this Show.
	/// </summary>
	public void Show(bool shouldAnim, bool shouldWarn, float delay)
	{
		gameObject.SetActive(true);
		gameObject.GetComponent<Animator>().enabled = false;
		warnAnimation = shouldWarn;
		buttonPressed = false;
		if (!isInited)
		{
			Init();
		}
		CheckAvailableModes();
		currentMode = GetRandomAvailableMode();
		SetMode(currentMode);
		if (shouldAnim)
		{
			// Keeps the delay at no less than 0.1 s.
			if (delay < 0.1f)
			{
				delay = 0.1f;
			}
			Invoke("ShowAnimation", delay);
		}
		showAdsCounts++;
		showLotteryCounts++;
		showSocialCounts++;
		showRateCounts++;
		firstShow = false;
	}

	/// <summary>
	/// WatchAds and lottery use the warning show animation, social and rate offers the quieter one,
	/// and any other mode deactivates the panel. Texts are reapplied 0.1 s later.
	/// </summary>
	public void ShowAnimation()
	{
		gameObject.GetComponent<Animator>().enabled = true;
		switch (currentMode)
		{
		case ProposalMode.WatchAds:
		case ProposalMode.LoteryPlay:
			gameObject.GetComponent<Animator>().Play("AdsPanelShow");
			break;
		case ProposalMode.FacebookConnect:
		case ProposalMode.FacebookShare:
		case ProposalMode.TwitterShare:
		case ProposalMode.Rate:
			gameObject.GetComponent<Animator>().Play("AdsPanelShowNotWarn");
			break;
		default:
			gameObject.SetActive(false);
			break;
		}
		Invoke("UpdateTexts", 0.1f);
	}

	public void HideAnimated()
	{
		currentMode = ProposalMode.Empty;
		Hide(true);
	}

	public void Hide(bool shouldAnim)
	{
		// Moves the panel off-screen to x -1500 first. Without animation it deactivates and
		// returns; with animation it cancels pending invokes and plays AdsPanelHide, and
		// HideAnimaFinished later finishes with Hide(false).
		gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1500f, gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		if (!shouldAnim)
		{
			gameObject.SetActive(false);
			return;
		}
		CancelInvoke();
		gameObject.GetComponent<Animator>().Play("AdsPanelHide");
	}

	public void ShowAnimFinished()
	{
	}

	public void HideAnimaFinished()
	{
		Hide(false);
	}

	/// <summary>
	/// Starts the take-button flash chosen for the current mode.
	/// </summary>
	public void ShowFinished()
	{
		ShowButtonAnimation();
	}

	public void PlayFlashAudio()
	{
		GameController.Instance.audioController.playAudio(gameObject, showButton, true);
	}
}
