/*
 * Tests cover the menu: version labels, touch handling and the hero's pose animation, the pause
 * screen and its countdown, the mission panel's reward flow, and save data read at start and
 * written back. Most tests pass World.Start a JSON save to set the starting state, act through
 * World.Do calls or touch helpers, then read labels, animator states and
 * SaveManager.playersDataSave. The static helpers look up live objects on every read, so they stay
 * valid after World.Restart.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Jobs 2 to 5 (version labels, touch to play, pause screen, mission panel) and the save, task and product rules they rest on.
public class MenuTests
{
	static string Text(string path) => World.Get<TextMeshProUGUI>(path).text;
	static gameState State => GameController.Instance.getCurrentGameState();
	/// <summary>
	/// The pose is the van_dam_anim clip on VanDamme; its time and speed show how far the hero has
	/// stood up.
	/// </summary>
	static AnimationState Pose => World.Get<Animation>("VanDamme")["van_dam_anim"];
	static bool Posing => World.Get<Animation>("VanDamme").isPlaying;
	static float Music => World.Get<AudioSource>("GameController/musicSource").volume;
	static TasksManager Tasks => GameController.Instance.achievmentsManager.tasksManager;
	/// <summary>
	/// Sends the named TouchController method through World.Do, as a real touch would.
	/// </summary>
	static void Touch(string what) => World.Do("call TouchController TouchController." + what);

	[Fact]
	public void VersionLabelsShowTheBuildVersionAndTheBottomPanelsFixedOne()
	{
		World.Start();
		// The two labels use different formats: one has a dot after the v, the other does not.
		Assert.Equal("v.0.9.1", Text("Canvas/ApplictaionVersion"));
		Assert.Equal("v0.9.1", Text("Canvas/BottomPanel/versionText"));
	}

	[Fact]
	public void TouchInTheMenuStartsTheGameAndTouchesStandTheHeroUpAndDown()
	{
		World.Start();
		Touch("OnTouchUp");
		// A touch up before any touch down does not start the pose.
		Assert.False(Posing);
		Touch("OnTouchDown");
		Assert.Equal(gameState.gameStarted, State);
		Assert.Equal("BottomHide", World.Get<Animator>("Canvas/BottomPanel").CurrentStateName);
		Assert.Equal("TasksPanelHide", World.Get<Animator>("Canvas/InfoPanel").CurrentStateName);
		Assert.True(Posing);
		Assert.Equal(1f, Pose.speed);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, Pose.time, 2);
		// Starting the game also starts frame capture.
		Assert.True(GameController.Instance.screenCapture.TexturesCount() > 0);
		Touch("OnTouchUp");
		// Touch up plays the pose backwards.
		Assert.Equal(-1f, Pose.speed);
		Engine.Run(0.2f);
		Assert.True(Posing);
		// 0.5 s forward then 0.2 s backward leaves the pose at 0.3 s.
		Assert.Equal(0.3f, Pose.time, 2);
	}

	// 0: refused (game ended: the pose is put back); 1: touches off; 2: two fingers down.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void RefusedOrIgnoredTouchKeepsThePose(int how)
	{
		World.Start();
		gameState before = State;
		if (how == 0)
		{
			Touch("OnTouchDown");
			Engine.Run(0.4f);
			World.Do("call GameController GameController.EndGame false");
			// The game state changed to endGame, so that becomes the expected state.
			before = gameState.endGame;
		}
		else if (how == 1) GameController.Instance.touchController.touchesEnabled = false;
		else Engine.Touches = 2;
		float time = Pose.time;
		Touch("OnTouchDown");
		Engine.Run(0.3f);
		Assert.Equal(before, State);
		Assert.False(Posing);
		Assert.Equal(time, Pose.time, 3);
		// Checks the setup itself: only the refused case had moved the pose, to 0.4 s.
		Assert.Equal(how == 0 ? 0.4f : 0f, time, 2);
	}

	[Fact]
	public void PauseShowsTheMissionAndResumesAfterThreeTwoOneInRealTime()
	{
		// Saved progress 1 is shown as 2 completed after the touch down starts a game.
		World.Start("{\"PlayersData\":{\"TaskProgress\":1}}");
		Touch("OnTouchDown");
		Time.timeScale = 0;
		World.Do("call Canvas/PauseScreen CGPauseScreen.Show");
		// Time is stopped, so this second only passes for code that runs on real time.
		Engine.Run(1f);
		Assert.Equal("Play 3 games", Text("Canvas/PauseScreen/missionTitle"));
		Assert.Equal("2", Text("Canvas/PauseScreen/completedValue"));
		Assert.Equal("3", Text("Canvas/PauseScreen/totalValue"));
		Assert.Equal("50", Text("Canvas/PauseScreen/rewardValue"));
		// Music is silenced while paused.
		Assert.Equal(0f, Music);
		World.Do("call Canvas/PauseScreen CGPauseScreen.ResumeButtonPressed");
		Assert.False(Commands.Find("Canvas/PauseScreen/resumeButton").activeSelf);
		foreach (string n in new[] { "3", "2", "1" })
		{
			// "3" shows by 0.5 s and each later digit 0.7 s after the one before.
			Engine.Run(n == "3" ? 0.5f : 0.7f);
			Assert.True(Commands.Find("Canvas/PauseScreen/resumeCounter").activeSelf);
			Assert.Equal(n, Text("Canvas/PauseScreen/resumeCounter"));
		}
		// Still paused on "1"; play resumes only after the next 0.5 s.
		Assert.Equal(0f, Time.timeScale);
		Engine.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Commands.Find("Canvas/PauseScreen").activeSelf);
		Engine.Run(1f);
		// Music returns to full volume a second after the resume.
		Assert.Equal(1f, Music);
	}

	[Fact]
	public void PauseIsNotShownDuringATutorial()
	{
		World.Start("{\"PlayersData\":{\"genTutorial\":true}}");
		Touch("OnTouchDown");
		World.Do("call Canvas/PauseScreen CGPauseScreen.Show");
		Engine.Run(1f);
		Assert.False(Commands.Find("Canvas/PauseScreen").activeSelf);
		// The pause screen stays hidden and the music is not lowered.
		Assert.Equal(1f, Music);
	}

	[Fact]
	public void RewardButtonCreditsTheCoinsShowsTheNextTaskAndASecondPressDoesNothing()
	{
		World.Start("{\"PlayersData\":{\"CoinsCount\":20,\"TaskProgress\":3}}", 0f);
		World.Do("call Canvas/InfoPanel CGInfoPanelController.buttonActionPressed"); // hidden until the panel shows a done task
		Engine.Run(4f);
		Assert.Equal(20, SaveManager.playersDataSave.CoinsCount);
		Assert.Equal("Play 3 games", Text("Canvas/InfoPanel/taskString"));
		Assert.True(Commands.Find("Canvas/InfoPanel/rewardButton").activeSelf);
		World.Do("call Canvas/InfoPanel CGInfoPanelController.buttonActionPressed");
		World.Do("call Canvas/InfoPanel CGInfoPanelController.buttonActionPressed");
		// 20 + 50 reward = 70; the second press in a row credits nothing.
		Assert.Equal(70, SaveManager.playersDataSave.CoinsCount);
		Assert.Equal("70", Text("Canvas/TopPanel/coinsText"));
		Touch("OnTouchDown");
		// With the reward panel up, the touch gives prestartGame rather than gameStarted.
		Assert.Equal(gameState.prestartGame, State);
		Engine.Run(1.1f);
		Assert.Equal("TasksPanelHide", World.Get<Animator>("Canvas/InfoPanel").CurrentStateName);
		Assert.False(Commands.Find("Canvas/InfoPanel/rewardButton").activeSelf);
		// Called by hand, as the hide animation would, to bring up the next task.
		World.Do("call Canvas/InfoPanel CGInfoPanelController.FinishHideAnimation");
		Assert.Equal("TasksPanelShowNotWarn", World.Get<Animator>("Canvas/InfoPanel").CurrentStateName);
		Assert.Equal("Play 5 games", Text("Canvas/InfoPanel/taskString"));
		Assert.Equal("0", Text("Canvas/InfoPanel/currentValueString"));
		Assert.Equal("75", Text("Canvas/InfoPanel/rewardAmountString"));
		World.Do("call Canvas/InfoPanel CGInfoPanelController.buttonActionPressed");
		// The next task is not done, so pressing again credits nothing.
		Assert.Equal(70, SaveManager.playersDataSave.CoinsCount);
		Assert.Equal(1, Tasks.missionsPassed);
		// Touches are back on once the reward flow ends.
		Assert.True(GameController.Instance.touchController.touchesEnabled);
	}

	// The shop hides the panel without animation before the reward's own hide has run: touches still come back.
	[Fact]
	public void ShopOpenedRightAfterTheRewardLeavesTouchesOn()
	{
		World.Start("{\"PlayersData\":{\"TaskProgress\":3}}");
		World.Do("call Canvas/InfoPanel CGInfoPanelController.buttonActionPressed");
		World.Do("call Canvas/BottomPanel CGBottomPanel.ShopVehiclesButtonPressed");
		Engine.Run(0.2f);
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashLoad");
		Engine.Run(1.1f);
		Assert.True(GameController.Instance.touchController.touchesEnabled);
	}

	[Fact]
	public void HandMadeSaveSetsTheStartAndWhatTheGameSavesIsReadBack()
	{
		World.Start("{\"PlayersData\":{\"CoinsCount\":120,\"gamesPlayed\":20,\"BestPoints\":7,\"MusicOn\":false}}");
		Assert.Equal("120", Text("Canvas/TopPanel/coinsText"));
		Assert.Equal("7", Text("Canvas/TopPanel/bestScoreText"));
		Assert.True(World.Get<AudioSource>("GameController/musicSource").mute);
		Touch("OnTouchDown");
		// A coin worth 5 is collected during the game, and World.Restart then reloads from what
		// was saved.
		CoinGenerator.Instance.GenerateCoin(Vector3.zero, 5, false, true);
		World.Restart();
		// The touch down started a game, so 20 becomes 21.
		Assert.Equal(21, SaveManager.playersDataSave.gamesPlayed);
		Assert.Equal("125", Text("Canvas/TopPanel/coinsText"));
		// The started game counts toward the current task's progress.
		Assert.Equal("1", Text("Canvas/InfoPanel/currentValueString"));
		Assert.True(World.Get<AudioSource>("GameController/musicSource").mute);
	}

	// The last task of the list is followed by the first.
	[Theory]
	[InlineData(2, 100, "Play 3 games")]
	public void NewTaskMovesOnCountsSavesAndReturnsTheFinishedReward(int passed, int reward, string next)
	{
		// Progress 10 marks the current task as done.
		World.Start("{\"PlayersData\":{\"TaskProgress\":10,\"missionsPassed\":" + passed + "}}");
		Assert.True(Tasks.isTaskCompleted());
		Assert.Equal(reward, Tasks.getNewTask());
		Assert.Equal(passed + 1, Tasks.missionsPassed);
		Assert.Equal(next, Tasks.getCurrentTaskStrings());
		Assert.False(Tasks.isTaskCompleted());
		// Reads the save file from disk, so the check proves the new task was written, not only
		// held in memory.
		JToken saved = JObject.Parse(File.ReadAllText(Path.Combine(Engine.DataPath, SaveManager.FileName)))["PlayersData"];
		Assert.Equal(passed + 1, (int)saved["missionsPassed"]);
		// Progress starts again from 0 for the next task.
		Assert.Equal(0, (int)saved["TaskProgress"]);
	}

	[Fact]
	public void NewItemBadgesCountEnabledButUnusedProducts()
	{
		World.Start("{\"VehicleItemsShop\":[{\"localIDIndex\":2,\"enabled\":true},{\"localIDIndex\":3,\"enabled\":true,\"isUsed\":true},"
			+ "{\"localIDIndex\":4,\"enabled\":true}],\"HeroItemsShop\":[{\"localIDIndex\":1,\"isUsed\":true}]}");
		Assert.True(Commands.Find("Canvas/BottomPanel/vehiclesInd").activeSelf);
		Assert.Equal("3", Text("Canvas/BottomPanel/notSeenVehicles"));
		// The only hero item listed is already used, so the heroes' badge stays off.
		Assert.False(Commands.Find("Canvas/BottomPanel/charactersInd").activeSelf);
	}
}
