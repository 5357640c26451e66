/*
 * Holds the player data, the remote-setting defaults and both shop catalogues, and reads and
 * writes them together as one indented JSON object. Load must run before anything reads
 * playersDataSave, fuseDataSave or Instance. It builds fresh defaults and then lays each saved
 * section over them, so keys missing from the file keep their defaults. Save writes all four
 * sections in one call and replaces the whole file.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

// One JSON save file in the data folder; a hand-made file may hold any part of it.
public class SaveManager {

    public const string FileName = "save.json";

    public static string rateURL = "https://example.com/game/rate";
    public static string gameUrl = "https://example.com/game";
    public static string[] hashTags = new string[] { "#Game" };
    public static string twitterLink = "https://example.com/game/twitter";
    public static string gameName = "Game";
    public static string feedbackEmailAdress = "feedback@example.com";

    public static SaveManager Instance { get; private set; }
    public static PlayersData playersDataSave;
    public static FuseData fuseDataSave;

    /// <summary>
    /// Built from the enums, so any product not in the save keeps its catalogue defaults: only the
    /// first value is enabled.
    /// </summary>
    public ItemsShop VehicleItemsShop = new ItemsShop(typeof(vehicleType));
    public ItemsShop HeroItemsShop = new ItemsShop(typeof(heroType));

    public PlayersData playersData {
        get { return playersDataSave; }
    }

    private static string FilePath {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    // Defaults first, then whatever the file holds; a fresh save is written when there is none.
    public static void Load() {
        Instance = new SaveManager();
        playersDataSave = new PlayersData();
        fuseDataSave = new FuseData();
        if (!File.Exists(FilePath)) {
            // On a first run the defaults are written straight away, so later loads find a file.
            Instance.Save();
            return;
        }
        JObject save = JObject.Parse(File.ReadAllText(FilePath));
        // A missing section gives a null token, and Populate then leaves that object at its
        // defaults.
        Populate(save["PlayersData"], playersDataSave);
        Populate(save["FuseData"], fuseDataSave);
        LoadProducts(save["VehicleItemsShop"], Instance.VehicleItemsShop);
        LoadProducts(save["HeroItemsShop"], Instance.HeroItemsShop);
    }

    private static void Populate(JToken token, object target) {
        if (token != null) {
            JsonConvert.PopulateObject(token.ToString(), target);
        }
    }

    // Saved products are matched to the catalogue by localIDIndex.
    private static void LoadProducts(JToken token, ItemsShop shop) {
        if (token == null) {
            return;
        }
        foreach (JToken product in token) {
            // The saved localIDIndex picks the catalogue entry to fill: a saved product with
            // localIDIndex 1 fills the entry of the first enum value.
            Populate(product, shop.getPInfoByID((int)product["localIDIndex"]));
        }
    }

    public void Save() {
        // unlockPInfo carries JsonIgnore, so saved products hold only their plain fields.
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(new {
            PlayersData = playersDataSave,
            FuseData = fuseDataSave,
            VehicleItemsShop = VehicleItemsShop.products,
            HeroItemsShop = HeroItemsShop.products
        }, Formatting.Indented));
    }
}
