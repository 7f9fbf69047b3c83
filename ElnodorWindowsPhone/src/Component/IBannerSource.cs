namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A component that shows its lines in a BannerComponent.
    /// </summary>
    public interface IBannerSource
    {
        IBanner GetBanner();
    }
}
