// The player's saved state; SaveManager keeps it in the save file.
public class PlayersData {
    public bool AutoRecord = false;
    public bool alreadyRated = false;
    public int GamesPlayedAfterLottery = 0;
    public bool isHighScore = false;
    public bool genTutorial = false;
    public string Language = "English";
    public bool MusicOn = true;
    public bool SoundOn = true;
    public bool CastShadows = true;
    public bool SequenceGen = false;
    public bool ShowAds = true;
    public int CoinsCount = 0;
    public vehicleType shopVehicle = vehicleType.Truck;
    public long ProposalWatchedAdsTimestamp = 0;
    public bool isProposalFacebookShared = false;
    public bool isProposalTwitterShared = false;
    public bool isProposalConnectedFacebook = false;
    public bool isGoldMode = false;
    public bool FreeGiftTaken = false;
    public int gamesPlayed = 0;
    public int LevelPoints = 0;
    public int BestPoints = 0;
    // Progress of the current task and the count of finished ones (TasksManager).
    public int TaskProgress = 0;
    public int missionsPassed = 0;
    // Set once the video achievement has been shown in the notice.
    public bool VideoSharedShown = false;

    public void SaveData() {
        SaveManager.Instance.Save();
    }
}
