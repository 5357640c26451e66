/*
 * Checks the rate panel, rate stripe, quote cloud, achievement notice, sharing calls, debug share
 * screens and Everyplay screen through World commands. The checks read on-screen text, animator
 * states, saved data, opened URLs and the engine log. Expected texts come from the same
 * localization lookup as the game's, not from fixed strings. Engine log lines stand in for the
 * effect of each share, mail and network call. ShowRatePanel starts a world and shows the rate
 * panel, and Lit reads a star's mesh colour.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 11-13 and 17-19: rate panel, rate stripe and quote cloud, achievement notice, sharing, debug share screens, Everyplay screen.
public class SocialTests
{
	const string Panel = "Canvas/RatePanel";

	static string Tr(string term) => I2.Loc.ScriptLocalization.Get(term);
	/// <summary>
	/// A substring match against any line logged since the engine was reset.
	/// </summary>
	static bool Logged(string part) => Engine.Log.Any(l => l.Contains(part));
	static string Text(string path) => World.Get<TextMeshProUGUI>(path).text;

	static CGRatePanel ShowRatePanel(string save = null)
	{
		World.Start(save);
		World.Do("call " + Panel + " CGRatePanel.Show");
		return World.Get<CGRatePanel>(Panel);
	}

	/// <summary>
	/// Color.Equals compares each component exactly, so a star whose first vertex colour differs
	/// even slightly reads as unlit.
	/// </summary>
	static bool Lit(int star) =>
		World.Get<MeshFilter>(Panel + "/Stars/Star" + star + "/Mesh").mesh.colors[0].Equals(new Color(1, 0.28f, 0.02f));

	[Theory]
	[InlineData(1, "rate_send", false)]
	[InlineData(3, "rate_send", false)]
	[InlineData(4, "rate_rateus", true)]
	[InlineData(5, "rate_rateus", true)]
	public void RatePanelHoverLightsStarsAndTheButtonRatesOrMailsFeedback(int star, string button, bool store)
	{
		ShowRatePanel();
		World.Do("mouse enter " + Panel + "/Stars/Star" + star);
		// Every star up to the hovered one is lit, and none after it.
		for (int i = 1; i <= 5; i++) Assert.Equal(i <= star, Lit(i));
		Assert.Equal(Tr("rate_quote_" + star), Text(Panel + "/QuoteCloud/quoteText"));
		Assert.Equal(Tr(button), Text(Panel + "/rateText"));
		Assert.True(Commands.Find(Panel + "/rateButton").activeSelf);
		World.Do("call " + Panel + " CGRatePanel.RateButtonPressed");
		Engine.Run(0.5f);
		// Stars 4 and 5 open the store URL. Stars 1 to 3 send a feedback mail instead. Both paths
		// save alreadyRated and hide the panel.
		Assert.Equal(store, Engine.OpenedUrls.Contains(SaveManager.rateURL));
		Assert.Equal(!store, Logged("Mail to " + SaveManager.feedbackEmailAdress));
		Assert.True(SaveManager.playersDataSave.alreadyRated);
		Assert.Equal("HideRateUs", World.Get<Animator>(Panel).CurrentStateName);
		Assert.False(Commands.Find("RateScene(Clone)").activeSelf);
	}

	[Fact]
	public void RatePanelQuoteAndButtonFollowTheLastHoveredStar()
	{
		ShowRatePanel();
		Assert.Equal(Tr("rate_quote_0"), Text(Panel + "/QuoteCloud/quoteText"));
		World.Do("mouse enter " + Panel + "/Stars/Star5");
		// Hovering a lower star after a higher one unlights the stars above it, and the quote and
		// button follow the last star hovered.
		World.Do("mouse enter " + Panel + "/Stars/Star2");
		Assert.False(Lit(3));
		Assert.Equal(Tr("rate_quote_2"), Text(Panel + "/QuoteCloud/quoteText"));
		Assert.Equal(Tr("rate_send"), Text(Panel + "/rateText"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RatePanelHandHintAfterOneSecondOnlyWithoutAStar(bool hovered)
	{
		ShowRatePanel();
		Engine.Run(0.5f);
		if (hovered) World.Do("mouse enter " + Panel + "/Stars/Star3");
		// This makes 1.1 s in all. The hand hint starts only if no star was hovered during that
		// time.
		Engine.Run(0.6f);
		Assert.Equal(!hovered, Commands.Find(Panel + "/HandAnimation").activeSelf);
		Assert.Equal(!hovered, World.Get<Animator>(Panel + "/HandAnimation").CurrentStateName == "HandStars");
	}

	[Theory]
	[InlineData("key Escape")]
	[InlineData("call " + Panel + " CGRatePanel.CloseButtonPressed")]
	public void RatePanelCloseStoresTheGamesCounter(string close)
	{
		ShowRatePanel("{\"PlayersData\":{\"GamesPlayedAfterLottery\":5}}");
		// Showing the panel already sets the counter to -2 in place of the saved 5.
		Assert.Equal(-2, SaveManager.playersDataSave.GamesPlayedAfterLottery);
		SaveManager.playersDataSave.GamesPlayedAfterLottery = 3;
		// Saves 3 so the reload below can prove that closing wrote -2 again.
		SaveManager.Instance.playersData.SaveData();
		World.Do(close);
		Assert.Equal("HideRateUs", World.Get<Animator>(Panel).CurrentStateName);
		SaveManager.Load();
		Assert.Equal(-2, SaveManager.playersDataSave.GamesPlayedAfterLottery);
		// Closing by Escape or by the close button doesn't count as rating.
		Assert.False(SaveManager.playersDataSave.alreadyRated);
	}

	[Fact]
	public void RatePanelNeverAskSavesRatedAndHides()
	{
		ShowRatePanel();
		World.Do("call " + Panel + " CGRatePanel.NeverAskButtonPressed");
		SaveManager.Load();
		Assert.True(SaveManager.playersDataSave.alreadyRated);
		Assert.Equal("HideRateUs", World.Get<Animator>(Panel).CurrentStateName);
		World.Do("call " + Panel + " CGRatePanel.HideFinished");
		// Only after HideFinished does the panel leave the scene, so Commands.Find then throws.
		Engine.Run(0.1f);
		Assert.Throws<ArgumentException>(() => Commands.Find(Panel));
	}

	[Fact]
	public void RateStripeIdlesRatesAndHidesAndTheCloudClearsItsQuote()
	{
		World.Start();
		World.Do("call Canvas/RateWindow CGRateWindow.Show");
		Engine.Run(1.2f);
		var stripe = World.Get<Animation>("Canvas/RateWindow");
		Assert.True(stripe.IsPlaying("RateUsStripe"));
		Assert.True(World.Get<Animator>("Canvas/RateWindow/buttonAnim").GetBool("PressMe"));
		World.Do("call Canvas/RateWindow CGRateWindow.OnRate");
		// The stripe opens exactly one URL.
		Assert.Equal(new[] { SaveManager.rateURL }, Engine.OpenedUrls);
		Assert.True(stripe.IsPlaying("StripePlay"));
		Engine.Run(1.1f);
		Assert.False(Commands.Find("Canvas/RateWindow").activeSelf);

		World.Do("call " + Panel + " CGRatePanel.Show");
		World.Do("mouse enter " + Panel + "/Stars/Star4");
		var cloud = World.Get<Animator>(Panel + "/QuoteCloud");
		Assert.True(cloud.GetBool("ShowQuote"));
		// The cloud's StartIdle event clears the ShowQuote flag that hovering a star set.
		World.Do("call " + Panel + "/QuoteCloud CGRateCloud.StartIdle");
		Assert.False(cloud.GetBool("ShowQuote"));
	}

	[Fact]
	public void SharedVideoShowsItsAchievementOnce()
	{
		World.Start();
		World.Do("call GameController AchievmentsManager.VideoShared");
		Assert.True(Commands.Find("Canvas/AchievmentNotify").activeSelf);
		Assert.Equal(Tr("achievment_video_shared"), Text("Canvas/AchievmentNotify/descriptionText"));
		Assert.True(World.Get<Animation>("Canvas/AchievmentNotify").IsPlaying("showAchievmentsNotify"));
		Engine.Run(1.1f);
		World.Do("call Canvas/AchievmentNotify CGDaylyAchievmentNotify.showAnimationFinished");
		// After the first notice has finished, a second share of the same achievement shows
		// nothing, because VideoSharedShown is already saved.
		World.Do("call GameController AchievmentsManager.VideoShared");
		Assert.False(Commands.Find("Canvas/AchievmentNotify").activeSelf);
		Assert.True(SaveManager.playersDataSave.VideoSharedShown);
	}

	[Fact]
	public void DefaultNoticeShowsItsTextOnOneLineAndHidesAfterFiveSeconds()
	{
		World.Start();
		var notice = World.Get<CGDaylyAchievmentNotify>("Canvas/AchievmentNotify");
		notice.ShowDefault("Five runs\r\nin a row\nagain");
		Assert.Equal(Tr("main_achievment_notify"), Text("Canvas/AchievmentNotify/descriptionText"));
		// Both \r\n and \n are removed without adding a space, so the lines run together.
		Assert.Equal("Five runsin a rowagain", Text("Canvas/AchievmentNotify/descriptionText2"));
		Engine.Run(4.9f);
		Assert.True(notice.gameObject.activeSelf);
		// Still shown at 4.9 s, hiding by 5.1 s, and inactive a second later.
		Engine.Run(0.2f);
		Assert.True(notice.theAnimation.IsPlaying("hideAchievmentsNotify"));
		Engine.Run(1f);
		Assert.False(notice.gameObject.activeSelf);
	}

	[Fact]
	public void SharingReachesTheShareSheetMailAndBothNetworks()
	{
		World.Start();
		var social = SocialController.Instance;
		var results = new System.Collections.Generic.List<bool>();
		social.SharePic("c", "pic msg", "u", "#t", new Texture2D(8, 4), "run.gif", results.Add);
		Assert.True(Logged("Share picture: c | pic msg | u | #t | image 8x4 | file run.gif"));
		social.ShareMedia("c", "media msg", "u", "#t", null, null, results.Add);
		Assert.True(Logged("Share media: c | media msg"));
		social.SendEmail("s", "body", "a@example.com", new Texture2D(8, 4), results.Add);
		Assert.True(Logged("Mail to a@example.com: s | body | image 8x4"));
		social.SendEmail("s", "plain", "a@example.com", null, results.Add);
		// Without a texture the mail line has no image part.
		Assert.True(Logged("Mail to a@example.com: s | plain") && !Logged("plain | image"));
		social.PostFacebook("fb native", "u", null, results.Add);
		Assert.True(Logged("Facebook: fb native | u"));
		social.PostTwitter(results.Add);
		Assert.True(Logged("Twitter: " + Tr("mission_post_twitter_message") + "\n" + SaveManager.gameUrl + "\n" + SaveManager.hashTags[0] + " " + SaveManager.twitterLink));
		// Each of the six calls reports true through the same callback.
		Assert.Equal(6, results.Count(r => r));
	}

	[Fact]
	public void FacebookAndTwitterChainsGoThroughLoginToThePost()
	{
		World.Start();
		bool? connected = null, fb = null, tw = null;
		SocialController.Instance.ConnectFacebook(r => connected = r);
		Assert.True(connected);
		Assert.True(Logged("[Facebook] Login"));
		// A fresh world is signed out again, so the Facebook post has to log in again first.
		World.Start(); // signed out again: the post chain logs in on its way
		var social = Commands.Find("IOSSocialManager");
		float paused = -1; // game time while the dialog has the focus
		// Records the time scale whenever the dialog takes the focus. It must read 0 then and be
		// back to 1 after the post.
		SPFacebook.Instance.OnFocusChangedAction += f => { if (!f) paused = Time.timeScale; };
		social.GetComponent<FBSocialController>().Post("fb chain", new Texture2D(8, 4), r => fb = r);
		Assert.True(fb);
		Assert.True(Logged("[Facebook] Login") && Logged("[Facebook] Post image: fb chain | image 8x4"));
		Assert.True(paused == 0 && Time.timeScale == 1);
		social.GetComponent<TWSocialController>().Post("tw chain", new Texture2D(8, 4), r => tw = r);
		Assert.True(tw);
		string[] chain = Engine.Log.Where(l => l.StartsWith("[Twitter]")).ToArray();
		// The Twitter chain must log exactly these three steps, in this order.
		Assert.Equal(new[] { "[Twitter] Init", "[Twitter] Authenticate user", "[Twitter] Post: tw chain | image 8x4" }, chain);
	}

	[Fact]
	public void AppInstalledChecksRunOncePerApp()
	{
		World.Start();
		// Clears the startup log so that only this controller's checks are counted.
		Engine.Log.Clear();
		var social = Commands.Find("IOSSocialManager").AddComponent<SocialController>();
		Assert.True(social.IsFacebookShareAvailable && social.IsFacebookShareAvailable);
		Assert.True(social.IsTwitterShareAvailable && social.IsTwitterShareAvailable);
		// Each property is read twice but checked once, so there are two lookups for two apps.
		Assert.Equal(2, Engine.Log.Count(l => l.Contains("getLaunchIntentForPackage")));
	}

	[Fact]
	public void DebugShareScreensRunEachButtonAndShowTheResult()
	{
		World.Start();
		World.Do("call Canvas/SocialTest GameObject.SetActive true");
		// A press before the screenshot arrived: no image, still a result.
		World.Do("call Canvas/SocialTest SocialTestController.FBPostPressed");
		// Pressed before the screenshot is ready, the post logs empty texts and "image none" but
		// still gives a result.
		Assert.True(Logged("Facebook:  |  | image none"));
		Engine.Run(0.1f);
		var text = World.Get<Text>("Canvas/SocialTest/DebugText");
		foreach (string b in new[] { "FBConnectPressed", "FBPostPressed", "TWPostPressed" })
		{
			text.text = "";
			World.Do("call Canvas/SocialTest SocialTestController." + b);
			Assert.Equal("Operation complete. Result - True", text.text);
		}
		// By now the posts carry the 256x256 screenshot.
		Assert.EndsWith("image 256x256", Engine.Log.Last(l => l.StartsWith("[Share] Facebook:")));
		World.Do("call Canvas/SocialTest SocialTestController.EmailSharePressed");
		Assert.Equal("Email share", text.text);

		World.Do("call Canvas/ShareSocialTest GameObject.SetActive true");
		Engine.Run(0.3f);
		var text2 = World.Get<Text>("Canvas/ShareSocialTest/debugText");
		foreach (string b in new[] { "OnSharePicture", "OnShareMedia", "OnPostTwitter" })
		{
			text2.text = "";
			World.Do("call Canvas/ShareSocialTest ShareSocialTest." + b);
			Assert.Equal("Complete sharing - True", text2.text);
		}
		// Share media sends a 160x90 image with an empty file name.
		Assert.EndsWith("image 160x90 | file ", Engine.Log.Last(l => l.StartsWith("[Share] Share media:")));
		World.Do("call Canvas/ShareSocialTest ShareSocialTest.OnPostFacebook");
		World.Do("call Canvas/ShareSocialTest ShareSocialTest.OnPostFacebook");
		// The text after the second OnPostFacebook press.
		Assert.Equal("FBShare2", text2.text);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EveryplayScreenImagesFollowAutoRecord(bool auto)
	{
		World.Start("{\"PlayersData\":{\"AutoRecord\":" + auto.ToString().ToLower() + "}}");
		World.Do("call Canvas/EveryplayScreen CGEveryplayScreen.Show");
		// The saved AutoRecord flag decides which of the two record images is enabled, and exactly
		// one of them is.
		Assert.Equal(auto, World.Get<Image>("Canvas/EveryplayScreen/stopRecordImage").enabled);
		Assert.Equal(!auto, World.Get<Image>("Canvas/EveryplayScreen/startRecordImage").enabled);
		World.Do("call Canvas/EveryplayScreen CGEveryplayScreen.onShowLastVideoButtonPressed");
		Assert.True(Logged("[Everyplay] Play last recording"));
		World.Do("call Canvas/EveryplayScreen CGEveryplayScreen.onCloseButtonPressed");
		Assert.False(Commands.Find("Canvas/EveryplayScreen").activeSelf);
	}
}
