namespace MidaTia
{
    /// <summary>
    /// 广告类型; sent as the int ad_type of requests and read back from the server's JSON.
    /// </summary>
    internal enum AdType
    {
        Popup,
        TransverseBanner,
        VerticalBanner,
        MinTransverseBanner
    }
}
