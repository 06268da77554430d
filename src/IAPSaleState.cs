/// <summary>
/// Static flag, set by MainMenu.WatchVideo and cleared by EpisodesMenu.Start.
/// </summary>
public static class IAPSaleState {
    public static bool watchedAdvertisement = false;
}
