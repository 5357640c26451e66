using UnityEngine;

// The start of the game and its flow: prestart menu, starting, started, end.
public class GameController : MonoBehaviour {

    public static GameController Instance { get; private set; }

    public CanvasGame canvasGame;
    public VanDammeCamera vanDammeCamera;
    public VanDammeController vanDamme;
    public RoadGenerator roadGenerator;
    public AudioController audioController;
    public AchievmentsManager achievmentsManager;
    public ScreenCapture screenCapture;
    public GiphyManager giphy;
    public TouchController touchController;
    public CanvasItemsShop itemsShop;
    public VanDammeNodeController vandDammeNode;
    public Light gameLight;

    // Set by the bottom panel's settings button; Update opens the settings screen.
    public bool devSettingsShow;
    public int SessionGamesPlayed;

    // Delay of the mission and offer panels' show animation in the prestart menu.
    public float menuShowDelay = 0.5f;

    // No touch starts a game before the first prestart menu.
    private gameState currentState = gameState.endGame;

    void Awake() {
        Instance = this;
        SaveManager.Load();
    }

    void Start() {
        CEGSettingsScreen.Init();
        gameLight.shadows = SaveManager.playersDataSave.CastShadows ? LightShadows.Soft : LightShadows.None;
        FindObjectOfType<CGSplashJalnotia>().Launch();
    }

    void Update() {
        if (devSettingsShow) {
            devSettingsShow = false;
            CEGSettingsScreen settings = Instantiate(Resources.Load<GameObject>("SettingsScreen")).GetComponent<CEGSettingsScreen>();
            canvasGame.SetChild(settings.gameObject);
            canvasGame.bottomPanel.Hide();
            settings.Show();
        }
    }

    public gameState getCurrentGameState() {
        return currentState;
    }

    // Called when the logo splash hands over to the game splash.
    public void StartSplash() {
        PreStartGame(true);
    }

    // showWarn: the mission panel may warn about a completed task.
    public void PreStartGame(bool showWarn) {
        currentState = gameState.prestartGame;
        touchController.PreStartGame();
        canvasGame.topPanel.UpdateBestScore();
        canvasGame.topPanel.UpdateScore();
        canvasGame.topPanel.UpdateCoins(SaveManager.playersDataSave.CoinsCount);
        PrestartMenu(showWarn ? 1 : 0, menuShowDelay);
    }

    public void PrestartMenu(int showWarn, float delay) {
        canvasGame.bottomPanel.Show();
        canvasGame.infoPanelController.Show(true, showWarn != 0, delay);
        canvasGame.adsCoinsScreen.Show(true, showWarn != 0, delay);
    }

    public void StartingGame() {
        currentState = gameState.startingGame;
        vanDammeCamera.DeathGrayStop();
        canvasGame.bottomPanel.Hide();
        canvasGame.infoPanelController.Hide(true);
        canvasGame.adsCoinsScreen.Hide(true);
        canvasGame.deathPhoto.Hide(false);
    }

    public void StartGame() {
        currentState = gameState.gameStarted;
        touchController.StartGame();
        screenCapture.StartRecording();
        SessionGamesPlayed++;
        PlayersData data = SaveManager.playersDataSave;
        data.gamesPlayed++;
        data.GamesPlayedAfterLottery++;
        achievmentsManager.tasksManager.GamePlayed();
        data.SaveData();
    }

    // gameOver: the run ended by the player's fall (not by leaving for the shop or the lottery).
    public void EndGame(bool gameOver) {
        currentState = gameState.endGame;
        touchController.EndGame();
        screenCapture.StopRecording();
        if (!gameOver) {
            return;
        }
        PlayersData data = SaveManager.playersDataSave;
        data.isHighScore = data.LevelPoints > data.BestPoints;
        if (data.isHighScore) {
            data.BestPoints = data.LevelPoints;
        }
        data.SaveData();
        vanDammeCamera.DeathGray();
        canvasGame.deathPhoto.Show();
        PreStartGame(true);
    }

    public void Resume() {
        Time.timeScale = 1f;
    }

    // Screen aspect near 4:3.
    public bool checkIfIpad() {
        float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
        return Mathf.Abs(aspect - 4f / 3f) < 0.05f;
    }

    // Asks the device's package manager for a launch intent of the package.
    public static bool IsAppInstalled(string packageName) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        return packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName) != null;
    }
}
