/*
 * Extension methods on NavigationService that keep page URIs in one place. Each method builds a
 * relative URI from a fixed component path, asks the service to navigate, then runs CommonProcess,
 * which forces a garbage collection. Most methods only navigate. The city selection methods also
 * fill a static view model creator before navigating, and the pack-away method copies the favorite
 * item from NavigationParameter, so that state is set before Navigate is called. The main map and
 * POI detail methods share one static counter that puts a different number in each of their URIs.
 */
using System;
using System.Windows.Navigation;
using Elnodor.WindowsPhone;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public static class NavigationServiceEx
    {
        /// <summary>
        /// Process-wide counter appended to the main map and POI detail URIs. It starts at 0 and is
        /// post-incremented by each of those calls, so both pages draw from one sequence: the map
        /// gets 0, a following detail visit gets 1, and the next map visit gets 2.
        /// </summary>
        private static int PageCount
        {
            get;
            set;
        }

        private const String AssemblyName = @"/Rendarix.View.ValdeVex";
        /// <summary>
        /// Every URI uses the /Assembly;component/path form, which names the assembly holding the
        /// compiled XAML page; the constants point either into this assembly or into
        /// Rendarix.View.Common.
        /// </summary>
        private const String DebugPageUri = @"/Rendarix.View.ValdeVex;component/Debug/DebugPage.xaml";
        private const String MainMapPageUri =@"/Rendarix.View.ValdeVex;component/View/MainMapPage.xaml";
        private const String POIDetailPageUri =@"/Rendarix.View.ValdeVex;component/View/POIDetailPage.xaml";
        private const String FavoritePageUri = @"/Rendarix.View.ValdeVex;component/View/FavoritePage.xaml";
        private const String PublicTransportDetailPageUri = @"/Rendarix.View.ValdeVex;component/View/PublicTransportDetailPage.xaml";
        private const String SystemSettingPageUri = @"/Rendarix.View.ValdeVex;component/View/SystemSettingPage.xaml";
        private const String SetRGLocationPageUri = @"/Rendarix.View.ValdeVex;component/View/SetRGLocationPage.xaml";
        private const String FavoriteDetailPageUri = @"/Rendarix.View.ValdeVex;component/View/FavoriteDetailPage.xaml";
        private const String RouteResultPageUri = @"/Rendarix.View.ValdeVex;component/View/RouteResultPage.xaml";
        private const String RouteWalkDetailPageUri = @"/Rendarix.View.ValdeVex;component/View/RouteWalkDetailPage.xaml";
        private const String RouteBusDetailPageUri = @"/Rendarix.View.ValdeVex;component/View/RouteBusDetailPage.xaml";
        private const String RouteCarDetailPageUri = @"/Rendarix.View.ValdeVex;component/View/RouteCarDetailPage.xaml";
        /// <summary>
        /// The pages from here down live in Rendarix.View.Common, not in this assembly.
        /// </summary>
        private const String BackDoorPageUri = @"/Rendarix.View.Common;component/View/BackDoorPage.xaml";
        private const String UpdatePageUri = @"/Rendarix.View.Common;component/View/UpdatePage.xaml";
        private const String CitySelectionPageUri = @"/Rendarix.View.Common;component/View/CitySelectionPage.xaml";
        private const String BusCitySelectionPageUri = @"/Rendarix.View.Common;component/View/BusCitySelectionPage.xaml";
        private const String PackAwayPageUri = @"/Rendarix.View.Common;component/View/PackAwayPage.xaml";
        private const String FeedbackPageUri = @"/Rendarix.View.Common;component/View/FeedbackPage.xaml";
        /// <summary>
        /// From here on the constants again use this assembly's component path.
        /// </summary>
        private const String NameSearchPageUri = @"/Rendarix.View.ValdeVex;component/View/NameSearchPage.xaml";
        private const String NameResultListPageUri = @"/Rendarix.View.ValdeVex;component/View/NameResultListPage.xaml";
        private const String AroundResultListPageUri = @"/Rendarix.View.ValdeVex;component/View/AroundResultListPage.xaml";
        private const String ClassSearchPageUri = @"/Rendarix.View.ValdeVex;component/View/ClassSearchPage.xaml";
        private const String ClassResultListPageUri = @"/Rendarix.View.ValdeVex;component/View/ClassResultListPage.xaml";
        private const String VehicleResultListPageUri = @"/Rendarix.View.ValdeVex;component/View/VehicleResultListPage.xaml";
        private const String StationResultListPageUri = @"/Rendarix.View.ValdeVex;component/View/StationResultListPage.xaml";
        private const String VehicleSearchPageUri = @"/Rendarix.View.ValdeVex;component/View/VehicleSearchPage.xaml";
        private const String DetailedClassPageUri = @"/Rendarix.View.ValdeVex;component/View/DetailedClassPage.xaml";

        private const String VersionPageUri = @"/Rendarix.View.ValdeVex;component/View/VersionPage.xaml";
        private const String WithoutGuidPOIDetailPageUri = @"/Rendarix.View.ValdeVex;component/View/WithoutGuidPOIDetailPage.xaml";

        /// <summary>
        /// Runs after every navigation request in this class. Navigate only starts an asynchronous
        /// navigation, so this forced GC.Collect happens before the target page is created.
        /// </summary>
        private static void CommonProcess()
        {
            GC.Collect();
        }

        public static void NavigatedToMainMapPage(this NavigationService NavigationService)
        {
            // String.Format fills {0} with the counter value before the increment. For example,
            // PageCount 3 yields MainMapPage.xaml?ViewPageCount=3 and leaves PageCount at 4, so
            // repeated map navigations never use an identical URI.
            NavigationService.Navigate(new Uri(String.Format(MainMapPageUri + "?ViewPageCount={0}", PageCount++), UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToPOIDetailPage(this NavigationService NavigationService)
        {
            // Uses the same counter under the query key DetailPageCount, so a detail visit also
            // advances the number that the next map visit will get.
            NavigationService.Navigate(new Uri(String.Format(POIDetailPageUri + "?DetailPageCount={0}", PageCount++), UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToFavoriteDetailPage(this NavigationService NavigationService)
        {
            // This method and every one below navigate to a fixed URI with no query string, so
            // PageCount changes only through the map and POI detail methods.
            NavigationService.Navigate(new Uri(FavoriteDetailPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToCitySelectionPage(this NavigationService NavigationService)
        {
            // The static Creator is assigned before Navigate so it is already in place when the
            // page is constructed; it keeps this value after the call until something assigns it
            // again.
            CitySelectionPageViewModelBase.Creator = new CitySelectionPageViewModel.CitySelectionPageViewModelCreator();

            NavigationService.Navigate(new Uri(CitySelectionPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToBusCitySelectionPage(this NavigationService NavigationService)
        {
            // Fills the same static slot as NavigatedToCitySelectionPage but with the bus
            // variant's creator, so whichever of the two methods ran last decides the value of
            // CitySelectionPageViewModelBase.Creator.
            CitySelectionPageViewModelBase.Creator = new BusCitySelectionPageViewModel.CitySelectionPageViewModelCreator();

            NavigationService.Navigate(new Uri(BusCitySelectionPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToPackAwayPage(this NavigationService NavigationService)
        {
            // Copies the favorite item stored in NavigationParameter onto the existing Creator
            // before navigating. Creator itself is not replaced here, and a null Creator would
            // throw a NullReferenceException.
            PackAwayPageViewModelBase.Creator.FavoriteItem = NavigationParameter.FavoriteItem;

            NavigationService.Navigate(new Uri(PackAwayPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToVersionPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(VersionPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToUpdatePage(this NavigationService NavigationService)
        {
            // The update, feedback and back-door pages resolve into Rendarix.View.Common through
            // their URIs, yet callers use them exactly like the local pages.
            NavigationService.Navigate(new Uri(UpdatePageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToDebugPage(this NavigationService NavigationService)
        {
            // The debug page sits in this assembly's Debug folder rather than in View.
            NavigationService.Navigate(new Uri(DebugPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToPublicTransportDetailPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(PublicTransportDetailPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToFavoritePage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(FavoritePageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToSystemSettingPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(SystemSettingPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToSetRGLocationPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(SetRGLocationPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToRouteResultPage(this NavigationService NavigationService)
        {
            // The route result page and its walk, bus and car detail pages each have their own
            // fixed URI. The caller picks the method by route type, since no route data is passed.
            NavigationService.Navigate(new Uri(RouteResultPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToWalkRouteDetailPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(RouteWalkDetailPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToBusRouteDetailPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(RouteBusDetailPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToCarRouteDetailPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(RouteCarDetailPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToFeedbackPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(FeedbackPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToBackDoorPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(BackDoorPageUri, UriKind.Relative));

            CommonProcess();
        }


        public static void NavigatedToNameSearchPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(NameSearchPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToNameResultListPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(NameResultListPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToAroundResultListPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(AroundResultListPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToClassSearchPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(ClassSearchPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToClassResultListPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(ClassResultListPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToVehicleResultListPage(this NavigationService NavigationService)
        {
            // Called from StationResultListPage once a line request completes. That page's
            // OnNavigatedFrom then places the vehicle header and result into NavigationParameter
            // for the list page.
            NavigationService.Navigate(new Uri(VehicleResultListPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToStationResultListPage(this NavigationService NavigationService)
        {
            // StationResultListPage reads its header and StationSearchViewModel from
            // NavigationParameter when it arrives, so both must be set before this call.
            NavigationService.Navigate(new Uri(StationResultListPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToVehicleSearchPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(VehicleSearchPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToDetailedClassPage(this NavigationService NavigationService)
        {
            NavigationService.Navigate(new Uri(DetailedClassPageUri, UriKind.Relative));

            CommonProcess();
        }

        public static void NavigatedToWithoutGuidPOIDetailPage(this NavigationService NavigationService)
        {
            // Navigates to the POI detail variant without the DetailPageCount query, so this call
            // does not advance PageCount.
            NavigationService.Navigate(new Uri(WithoutGuidPOIDetailPageUri, UriKind.Relative));

            CommonProcess();
        }
    }
}
