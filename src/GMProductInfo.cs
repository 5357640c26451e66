using Newtonsoft.Json;

public class GMProductInfo {
    public int localIDIndex;
    public int category;
    public bool enabled;
    public bool isUsed;
    public bool locked;
    // The product that unlocks this one, if any (not saved).
    [JsonIgnore]
    public GMProductInfo unlockPInfo;
}
