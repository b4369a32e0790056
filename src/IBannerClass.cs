namespace MidaTia
{
    /// <summary>
    /// Marks the banner controls of this library.
    /// </summary>
    interface IBannerClass
    {
    }
}
