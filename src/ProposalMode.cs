/// <summary>
/// Eight proposal modes in declared order, with Empty as the last value.
/// </summary>
public enum ProposalMode {
    FacebookConnect,
    WatchAds,
    FacebookShare,
    TwitterShare,
    Record,
    LoteryPlay,
    Rate,
    Empty
}
