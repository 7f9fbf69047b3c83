/*
 * Passes the chosen city back to the previous page by storing it in
 * NavigationParameter.SearchCityInfo and going back, and supplies a creator through which the base
 * class obtains this concrete view model.
 */
using Elnodor.LBS;
using System.Windows.Navigation;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class CitySelectionPageViewModel : CitySelectionPageViewModelBase
    {
        public override void NavigationBack(NavigationService navigationService, CityInfo cityInfo)
        {
            // Set before GoBack so the value is already in place when the backward navigation
            // starts.
            NavigationParameter.SearchCityInfo = cityInfo;
            navigationService.GoBack();
        }

        public class CitySelectionPageViewModelCreator : CitySelectionPageViewModelBase.ICreator
        {
            public CitySelectionPageViewModelBase Create()
            {
                return new CitySelectionPageViewModel();
            }
        }
    }
}
