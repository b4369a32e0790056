namespace MidaTia
{
    /// <summary>
    /// Why a banner got no ad; raised through BannerControl.BannerError.
    /// </summary>
    public enum BannerErrorArgs
    {
        NetworkErrorOrServerError,
        ResponseError,
        AppKeyOrAppSecretError
    }
}
