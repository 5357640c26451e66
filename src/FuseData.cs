// Remote settings; these are their defaults.
public class FuseData {
    public int LotteryTicketPrice = 100;
    public int CoinsGenGoldModeMoreKoef = 2;
    public int RewardConnectedFacebook = 50;
    public int RewardFacebookShared = 50;
    public int RewardTwitterShared = 50;
}
