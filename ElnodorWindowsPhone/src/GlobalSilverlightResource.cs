using System.Windows.Navigation;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// Helpers for the app's Silverlight pages.
    /// </summary>
    public static class GlobalSilverlightResource
    {
        /// <summary>
        /// Forgets every page behind the current one, so the back key leaves the app.
        /// </summary>
        public static void ClearBackStack(NavigationService navigationService)
        {
            while (navigationService.CanGoBack)
            {
                navigationService.RemoveBackEntry();
            }
        }
    }
}
