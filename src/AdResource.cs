namespace MidaTia
{
    /// <summary>
    /// 广告资源: an image ad of the server's own, or a third party's page shown by its URL.
    /// </summary>
    internal enum AdResource
    {
        GeneralAdvertising,
        ThirdPartyAds
    }
}
