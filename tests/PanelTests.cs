/*
 * Tests cover the offer panel's choice of offer and what each offer's button does, the bottom
 * panel's buttons, the settings screen with its toggles, language, ads and credits, and the modal
 * window. Next and Pool force or sample the offer choice, Settings opens the settings clone
 * through the bottom panel, and Set and Bottom send button presses through World.Do. Animation
 * events are called by hand through World.Do where a test needs the step that follows them.
 * Assertions compare localized text through T, so they hold in any current language.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6 to 10 (offer panel, bottom panel, settings, credits, modal) and the offer, reward, settings and Escape rules they rest on.
public class PanelTests
{
	/// <summary>
	/// Path of the instantiated settings clone; it exists only after Settings has opened it.
	/// </summary>
	const string S = "Canvas/SettingsScreen(Clone)";
	/// <summary>
	/// Passed to the modal and compared with the back image's colour.
	/// </summary>
	static readonly Color Pink = new Color(1f, 0.26f, 0.52f, 1f);
	static CGProposalPanel Offer => World.Get<CGProposalPanel>("Canvas/ProposalPanel");
	static PlayersData Data => SaveManager.playersDataSave;
	/// <summary>
	/// The term's text in the current language.
	/// </summary>
	static string T(string term) => I2.Loc.ScriptLocalization.Get(term);
	static string Text(string path) => World.Get<TextMeshProUGUI>(path).text;
	static bool On(string path) => Commands.Find(path).activeSelf;
	static string State(string path) => World.Get<Animator>(path).CurrentStateName;
	/// <summary>
	/// GameObject.Find only finds active objects, so a destroyed or hidden screen gives false.
	/// </summary>
	static bool Exists(string path) => GameObject.Find(path) != null;
	static void Set(string what) => World.Do("call " + S + " CEGSettingsScreen." + what);
	static void Bottom(string what) => World.Do("call Canvas/BottomPanel CGBottomPanel." + what);

	// The offer the next menu picks: its text, or "" when the panel hides itself (Empty).
	static string Next()
	{
		Offer.Show(false, false, 0f);
		return Offer.gameObject.activeSelf ? Offer.proposalText.text : "";
	}

	// The offers the next menu would pick among.
	static ProposalMode[] Pool()
	{
		Offer.CheckAvailableModes();
		// Sampled over 40 draws; Distinct and OrderBy turn the draws into a sorted set that can be
		// compared with an array.
		return Enumerable.Range(0, 40).Select(i => Offer.GetRandomAvailableMode()).Distinct().OrderBy(m => m).ToArray();
	}

	// The bottom panel's settings button; the game controller opens the screen on its next frame.
	static CEGSettingsScreen Settings()
	{
		Bottom("SettingsButtonPressed");
		Engine.Run(0.1f);
		return World.Get<CEGSettingsScreen>(S);
	}

	static void Language(int presses)
	{
		for (int i = 0; i < presses; i++)
		{
			Set("OnLanguageButtonPressed");
			// 0.2 s per press lets each language switch finish before the next.
			Engine.Run(0.2f);
		}
	}

	[Fact]
	public void OfferTakeButtonTurnsAWatchedAdIntoGoldMode()
	{
		World.Start();
		Assert.Equal(T("mission_watch_ad_desc"), Offer.proposalText.text);
		// The take button plays a rewarded ad, which turns gold mode on at once.
		World.Do("call Canvas/ProposalPanel CGProposalPanel.multyPlyerButtonPressed");
		Assert.Contains("[Ads] Rewarded video shown", Engine.Log);
		Assert.True(Data.isGoldMode);
		Assert.False(On("Canvas/WaitingPanel"));
		Assert.Equal("AdsPanelChange", State("Canvas/ProposalPanel"));
		// Called as the change animation's event would be; only then is the text swapped and the
		// take button hidden.
		World.Do("call Canvas/ProposalPanel CGProposalPanel.changeModeAnimation");
		Assert.Equal(T("mission_watch_ad_gold_mode"), Offer.proposalText.text);
		Assert.False(On("Canvas/ProposalPanel/takeButton"));
	}

	[Theory]
	[InlineData("{}", "mission_watch_ad_desc")]
	[InlineData("{\"isGoldMode\":true,\"gamesPlayed\":3,\"CoinsCount\":100}", "mission_watch_ad_gold_mode")]
	[InlineData("{\"gamesPlayed\":3,\"CoinsCount\":100}", "mission_lottery")]
	[InlineData("{\"gamesPlayed\":2,\"CoinsCount\":100}", "mission_watch_ad_desc")]
	[InlineData("{\"gamesPlayed\":3,\"CoinsCount\":99}", "mission_watch_ad_desc")]
	public void FirstOfferIsGoldModeThenTheFreeGiftThenTheWatchAd(string data, string term)
	{
		// The cases set the thresholds: gold mode wins; the lottery needs at least 3 games played
		// and 100 coins, so 2 games or 99 coins give the watch-ad offer.
		World.Start("{\"PlayersData\":" + data + "}");
		Assert.Equal(T(term), Offer.proposalText.text);
	}

	[Fact]
	public void WatchAdWaitsTwoMenusNothingElseGivesEmptyAndAnOverdueLotteryComesFirst()
	{
		World.Start();
		// The menu's text update after the show animation zeroes the shown offer's counter again.
		Assert.Equal(new[] { "", "", T("mission_watch_ad_desc"), "" }, new[] { Next(), Next(), Next(), Next() });
		Assert.False(On("Canvas/ProposalPanel"));
		// With no coins the watch-ad offer is the only one available.
		Assert.Equal(new[] { ProposalMode.WatchAds }, Pool());
		Data.CoinsCount = 100;
		// At 100 coins the lottery is overdue and is the only mode offered.
		Assert.Equal(new[] { ProposalMode.LoteryPlay }, Pool());
		Assert.Equal(T("mission_lottery"), Next());
		// Once the lottery has been shown, both modes are back in the pool.
		Assert.Equal(new[] { ProposalMode.WatchAds, ProposalMode.LoteryPlay }, Pool());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ShareOfferOfflineShowsNoConnectionElseCreditsTheReward(bool online)
	{
		// The save and the session count are set so that Next lands on the Facebook share offer.
		World.Start("{\"PlayersData\":{\"gamesPlayed\":20,\"alreadyRated\":true,\"isProposalTwitterShared\":true}}");
		GameController.Instance.SessionGamesPlayed = 2;
		Assert.Equal(T("mission_post_facebook_desc"), Next());
		World.Do("net " + (online ? "on" : "off"));
		World.Do("call Canvas/ProposalPanel CGProposalPanel.multyPlyerButtonPressed");
		Engine.Run(0.6f);
		Assert.Equal(!online, On("Canvas/ModalWindow"));
		Assert.Equal(!online, Text("Canvas/ModalWindow/caption") == T("modal_bad_internet_connection"));
		// Online the share credits 50 coins and sets the shared flag; offline it does neither.
		Assert.Equal(online ? 50 : 0, Data.CoinsCount);
		Assert.Equal(online, Data.isProposalFacebookShared);
		Assert.False(On("Canvas/WaitingPanel"));
	}

	[Fact]
	public void LotteryOfferEndsTheGameAndOpensTheTicketsScreenThroughTheSplash()
	{
		World.Start("{\"PlayersData\":{\"gamesPlayed\":3,\"CoinsCount\":100}}");
		World.Do("call Canvas/ProposalPanel CGProposalPanel.multyPlyerButtonPressed");
		// The lottery button ends the game before the tickets screen is loaded.
		Assert.Equal(gameState.endGame, GameController.Instance.getCurrentGameState());
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashLoad");
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashFinished");
		// The tickets screen appears only after the splash has loaded and finished.
		Assert.True(On("Canvas/TicketsPanel(Clone)"));
	}

	[Fact]
	public void RateOfferOpensTheStoreSavesTheFlagAndHides()
	{
		World.Start("{\"PlayersData\":{\"gamesPlayed\":20,\"BestPoints\":100,\"LevelPoints\":70}}");
		Assert.Equal(T("rate_rateus"), Next());
		World.Do("call Canvas/ProposalPanel CGProposalPanel.multyPlyerButtonPressed");
		// The rated flag is saved at once, but the store URL opens only after a delay.
		Assert.True(Data.alreadyRated);
		Assert.Empty(Engine.OpenedUrls);
		Engine.Run(1.1f);
		Assert.Equal(new[] { SaveManager.rateURL }, Engine.OpenedUrls);
		Assert.Equal("AdsPanelHide", State("Canvas/ProposalPanel"));
	}

	[Theory]
	[InlineData("facebookSharedCompleted", 60, true)]
	[InlineData("facebookSharedCompleted", 0, false)]
	[InlineData("connectFacebookCompleted", 50, true)]
	[InlineData("connectFacebookCompleted", 120, false)]
	public void CoinRewardSwitchesToTheLotteryOnlyWhenItMakesTheTicketAffordable(string reward, int coins, bool lottery)
	{
		World.Start("{\"PlayersData\":{\"CoinsCount\":" + coins + "}}");
		World.Do("call Canvas/ProposalPanel CGProposalPanel." + reward + " true");
		Engine.Run(0.6f);
		// Each reward credits 50 coins.
		Assert.Equal(coins + 50, Data.CoinsCount);
		// The lottery offer follows only when the balance crosses 100 from below: 60 and 50 become
		// 110 and 100, but 0 becomes only 50 and 120 was already enough.
		if (lottery)
		{
			Assert.Equal("AdsPanelChange", State("Canvas/ProposalPanel"));
			World.Do("call Canvas/ProposalPanel CGProposalPanel.changeModeAnimation");
			Assert.Equal(T("mission_lottery"), Offer.proposalText.text);
			return;
		}
		Engine.Run(1.1f);
		Assert.Equal("AdsPanelHide", State("Canvas/ProposalPanel"));
	}

	[Theory]
	[InlineData("ShopHeroesButtonPressed", "HeroesPanel", "charactersInd")]
	[InlineData("ShopVehiclesButtonPressed", "VehiclesPanel", "vehiclesInd")]
	public void ShopButtonEndsTheGameLoadsTheShopMidSplashAndShowsItAtTheEnd(string button, string panel, string badge)
	{
		World.Start();
		Bottom(button);
		Assert.Equal(gameState.endGame, GameController.Instance.getCurrentGameState());
		Assert.True(On("Canvas/SplashScreen"));
		// The bottom panel stays shown until the splash reaches its load point.
		Assert.Equal("BottomShow", State("Canvas/BottomPanel"));
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashLoad");
		Assert.Equal("BottomHide", State("Canvas/BottomPanel"));
		// The shop is loaded at the load point but stays hidden until the splash finishes.
		Assert.False(On("Canvas/ItemsShop(Clone)/" + panel));
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashFinished");
		Assert.True(On("Canvas/ItemsShop(Clone)/" + panel));
		World.Do("call Canvas/ItemsShop(Clone) CanvasItemsShop.BackButtonPressed");
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashLoad");
		Assert.Equal("BottomShow", State("Canvas/BottomPanel"));
		// Visiting the shop turns off its new-item badge.
		Assert.False(On("Canvas/BottomPanel/" + badge));
	}

	[Fact]
	public void BottomPanelButtonsOpenTheirScreensAndTheRecordMarkFollowsAutoRecord()
	{
		World.Start("{\"PlayersData\":{\"AutoRecord\":true}}");
		CGBottomPanel bottom = World.Get<CGBottomPanel>("Canvas/BottomPanel");
		// The record mark follows the saved AutoRecord flag.
		Assert.True(bottom.recEveryplayImage.enabled);
		Bottom("GooglePlayServicesPressed");
		Assert.True(bottom.GPServicesToggle.GetBool("Show"));
		// The animator state is played by hand; the sorting order changes only after the Show clip
		// runs.
		bottom.GPServicesToggle.Play("Show"); // as the toggle's controller would on "Show"
		Engine.Run(0.95f);
		Assert.Equal(5, bottom.GPServicesToggle.GetComponent<Canvas>().sortingOrder);
		Bottom("GooglePlayServicesPressed");
		Assert.False(bottom.GPServicesToggle.GetBool("Show"));
		// Closing the toggle drops its sorting order back to 0 at once.
		Assert.Equal(0, bottom.GPServicesToggle.GetComponent<Canvas>().sortingOrder);
		Bottom("GameCenterButtonPressed");
		Bottom("AchievmentsButtonPressed");
		Bottom("EveryplayButtonPressed");
		// The last three log lines prove each button reached its service, in the order pressed.
		Assert.Equal(new[] { "[Social] Leaderboard shown", "[Social] Achievements shown", "[Everyplay] Play last recording" }, Engine.Log.GetRange(Engine.Log.Count - 3, 3));
		Settings();
		Assert.False(GameController.Instance.devSettingsShow);
		Assert.Equal("BottomHide", State("Canvas/BottomPanel"));
		Set("OnToggleAutoRecordPressed");
		Set("OnButtonBackPressed");
		// Turning auto-record off in settings hides the mark after returning.
		Assert.False(bottom.recEveryplayImage.enabled);
	}

	[Fact]
	public void SettingsTogglesAreSavedAndAnUnsupportedRecorderShowsTheError()
	{
		World.Start();
		Settings();
		foreach (string toggle in new[] { "Sound", "Music", "CastShadows", "Sequence", "AutoRecord" })
			Set("OnToggle" + toggle + "Pressed");
		// The shadows toggle reaches the game light at once, before any save.
		Assert.Equal(LightShadows.None, GameController.Instance.gameLight.shadows);
		Set("OnButtonBackPressed");
		Engine.Run(1.1f);
		// The settings clone is destroyed after the back animation.
		Assert.False(Exists(S));
		World.Restart();
		// Each toggle was pressed once from its default, and World.Restart reads the flipped
		// values back from the save.
		Assert.Equal(new[] { false, false, false, true, true },
			new[] { Data.SoundOn, Data.MusicOn, Data.CastShadows, Data.SequenceGen, Data.AutoRecord });
		Everyplay.RecordingSupported = false;
		CEGSettingsScreen settings = Settings();
		Assert.False(settings.soundToggle.isOn);
		// Opening settings with an unsupported recorder turns the saved flag off without showing
		// the error.
		Assert.False(Data.AutoRecord || settings.errorPanel.activeSelf);
		Set("OnToggleAutoRecordPressed");
		Assert.False(Data.AutoRecord);
		// Only an attempt to turn recording on shows the error, and the flag stays off.
		Assert.True(settings.errorPanel.activeSelf);
	}

	[Fact]
	public void LanguageButtonSkipsMissingLanguagesToRussianAndBack()
	{
		World.Start();
		Settings();
		Language(6);
		Assert.Equal("English", Data.Language);
		Assert.Equal("English", Text(S + "/languageText"));
		Language(1);
		Assert.Equal("Russian", I2.Loc.LocalizationManager.CurrentLanguage);
		// The label shows the language's own name, while CurrentLanguage keeps the English name.
		Assert.Equal("Русский", Text(S + "/languageText"));
		Assert.False(On("Canvas/WaitingPanel"));
		Language(6);
		Assert.Equal("Russian", Data.Language);
		Language(1);
		Assert.Equal("English", Text(S + "/languageText"));
	}

	[Fact]
	public void ChangedLanguageIsReloadedOnBackAndKeptForTheNextStart()
	{
		World.Start();
		Settings();
		Language(7);
		Set("OnButtonBackPressed");
		// Going back after a language change logs the language reload.
		Assert.Contains("Update languages!!!", Engine.Log);
		World.Restart();
		// After the restart the offer text comes out in Russian, so the chosen language was saved.
		Assert.Equal("Посмотри видео, чтобы умножить монеты", Offer.proposalText.text);
		Settings();
		Assert.Equal("Русский", Text(S + "/languageText"));
	}

	[Fact]
	public void RemoveAdsOfflineShowsTheModalUnpaidFailsAndRestoreFindsABoughtProduct()
	{
		World.Start();
		CEGSettingsScreen settings = Settings();
		World.Do("net off");
		Set("OnRemoveAds");
		// Offline the purchase stops at the modal and the waiting panel is never left up.
		Assert.Equal(T("modal_bad_internet_connection"), Text("Canvas/ModalWindow/caption"));
		Assert.False(On("Canvas/WaitingPanel"));
		World.Do("key Escape");
		Engine.Run(0.2f);
		Assert.False(On("Canvas/ModalWindow"));
		// After the modal closes, the settings panel's OptionStart clip plays forward again.
		Assert.True(settings.PanelAnimation["OptionStart"].speed > 0);
		World.Do("net on");
		Set("OnRemoveAds");
		Assert.True(On("Canvas/WaitingPanel"));
		Engine.Run(0.1f);
		// The unpaid purchase fails after a short wait; ads stay on and the button stays usable.
		Assert.Contains("Remove ads failed", Engine.Log);
		Assert.False(On("Canvas/WaitingPanel"));
		Assert.True(Data.ShowAds && settings.removeAdsButton.interactable);
		// The product is marked as bought in the store, so the restore finds it.
		Billing.Store.MarkBought(IAPManager.getFullProductID(IAPManager.removeAds));
		Set("OnRestorePurchases");
		Engine.Run(0.1f);
		// The restore turns ads off and locks the remove-ads button.
		Assert.False(Data.ShowAds || settings.removeAdsButton.interactable);
		Assert.False(On("Canvas/WaitingPanel"));
	}

	[Fact]
	public void CreditsOpenAfterAMomentAndTakeEscapeAwayFromTheSettings()
	{
		World.Start();
		// The first object in the settings' RefreshGOList, switched off later to see whether the
		// credits' Escape brings it back.
		GameObject listed = Settings().RefreshGOList[0];
		Set("OnCreditsPressed");
		Engine.Run(0.1f);
		// The credits content is still hidden 0.1 s after the press and appears by 0.2 s.
		Assert.False(On("Canvas/CreditsScreen(Clone)/content"));
		Engine.Run(0.1f);
		Assert.True(On("Canvas/CreditsScreen(Clone)/content"));
		listed.SetActive(false);
		World.Do("key Escape");
		// Escape reaches the credits before the settings and turns the listed object back on at
		// once.
		Assert.True(listed.activeSelf);
		Engine.Run(1.2f);
		Assert.False(Exists("Canvas/CreditsScreen(Clone)"));
		// Only the credits close; the settings screen stays.
		Assert.True(Exists(S));
		Set("OnCreditsPressed");
		Engine.Run(0.2f);
		World.Do("call Canvas/CreditsScreen(Clone) CGCreditsScreen.CloseButtonPressed");
		// The close button destroys the credits at once, with no animation delay.
		Assert.False(Exists("Canvas/CreditsScreen(Clone)"));
		World.Do("key Escape");
		Engine.Run(1.1f);
		Assert.False(Exists(S));
		// With the credits gone, Escape reaches the settings again, which close and bring the
		// bottom panel back.
		Assert.Equal("BottomShow", State("Canvas/BottomPanel"));
	}

	[Fact]
	public void ModalShowsCaptionButtonsAndColourRunsTheActionThenHidesAndEscapeHidesLater()
	{
		World.Start();
		ModalController modal = World.Get<ModalController>("Canvas/ModalWindow");
		int ran = 0;
		// Arguments: caption, left text, right text, an unused null, left action, right action,
		// back colour.
		modal.Show("Sure?", "Yes", "No", null, () => ran++, () => ran += 10, Pink);
		Assert.Equal("Sure?", Text("Canvas/ModalWindow/caption"));
		Assert.Equal("No", Text("Canvas/ModalWindow/buttonRightText"));
		Assert.Equal(Pink, World.Get<Image>("Canvas/ModalWindow/backImage").color);
		World.Do("call Canvas/ModalWindow ModalController.ButtonRightPressed");
		// The right button runs only its own action, +10, then hides the modal.
		Assert.Equal(10, ran);
		Assert.False(modal.gameObject.activeSelf);
		modal.Show("Again", "Yes", null, null, () => ran++, () => ran += 10, Pink);
		Assert.False(On("Canvas/ModalWindow/buttonRight"));
		// With no right text the right button is hidden, so its press runs nothing; the left press
		// adds 1, giving 11.
		World.Do("call Canvas/ModalWindow ModalController.ButtonRightPressed");
		World.Do("call Canvas/ModalWindow ModalController.ButtonLeftPressed");
		Assert.Equal(11, ran);
		modal.Show("Again", "Yes", null, null, null, null, Pink);
		World.Do("key Escape");
		// Escape hides the modal after a short delay, not within the same call.
		Assert.True(modal.gameObject.activeSelf);
		Engine.Run(0.1f);
		Assert.False(modal.gameObject.activeSelf);
		modal.Show("Once more", null, "OK", null, null, null, Pink);
		World.Do("key Escape");
		Engine.Run(0.1f);
		// Escape also hides a modal that has only a right button.
		Assert.False(modal.gameObject.activeSelf);
	}
}
