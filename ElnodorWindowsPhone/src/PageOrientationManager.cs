using System;
using Microsoft.Phone.Controls;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// Keeps the app's pages in one orientation setting: the page synced last gets the supported
    /// orientations, and its portrait or landscape layout is applied now and at each turn of the
    /// phone. The orientation is also kept in GlobalPhoneResource.PageOrientation.
    /// </summary>
    public static class PageOrientationManager
    {
        private static PhoneApplicationPage s_page;
        private static Action s_portrait;
        private static Action s_landscape;

        static PageOrientationManager()
        {
            SupportedOrientations = SupportedPageOrientation.PortraitOrLandscape;
        }

        /// <summary>
        /// The orientations the pages synced from now on support.
        /// </summary>
        public static SupportedPageOrientation SupportedOrientations { get; set; }

        /// <summary>
        /// The orientation before the one applied last.
        /// </summary>
        public static PageOrientation PreviousOrientation { get; private set; }

        public static void SyncOrientation(this PhoneApplicationPage page, Action portrait, Action landscape)
        {
            if (s_page != null)
            {
                s_page.OrientationChanged -= OnOrientationChanged;
            }
            s_page = page;
            s_portrait = portrait;
            s_landscape = landscape;
            page.SupportedOrientations = SupportedOrientations;
            page.OrientationChanged += OnOrientationChanged;
            Apply(page.Orientation);
        }

        private static void OnOrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            Apply(e.Orientation);
        }

        private static void Apply(PageOrientation orientation)
        {
            PreviousOrientation = GlobalPhoneResource.PageOrientation;
            GlobalPhoneResource.PageOrientation = orientation;
            if ((orientation & PageOrientation.Landscape) == PageOrientation.Landscape)
            {
                s_landscape();
            }
            else
            {
                s_portrait();
            }
        }
    }
}
