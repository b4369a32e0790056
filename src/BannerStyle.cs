namespace MidaTia
{
    /// <summary>
    /// The banner's shape, set in xaml as BannerControl.AdStyle.
    /// </summary>
    public enum BannerStyle
    {
        Transverse,
        Vertical,
        MinTransverse
    }
}
