/*
 * Holds the point of interest shown on a detail page and feeds it to the shared around-search base
 * class. SetData records the POI and passes it, with its collection, to LoadReadyData. The string
 * properties return localized labels and a packaged icon path, and Dispose clears the POI before
 * the base cleanup runs.
 */
using Elnodor.LBS;
using Rendarix.View.Common;
using System.Windows.Threading;

namespace Rendarix.View.ValdeVex
{
    public class CustomDetailPageViewModel : AroundFuncViewModel
    {
        private POI m_curPoi;

        public CustomDetailPageViewModel(POIComponent poiComponent, Dispatcher patcher)
            : base(poiComponent)
        {
        }

        public POI CurPOI
        {
            get
            {
                return m_curPoi;
            }
        }

        /// <summary>
        /// Call this before binding CurPOI, which returns null until then. The POI is stored first
        /// so that it is already set when LoadReadyData runs.
        /// </summary>
        public void SetData(POICollection content, POI poi)
        {
            m_curPoi = poi;
            LoadReadyData(content, poi);
        }

        public string DetailHeader
        {
            get { return AppStrings.DetailHeader; }
        }

        public string DetailAddressText
        {
            get { return AppStrings.DetailAddressText; }
        }

        public string DetailTelephoneText
        {
            get { return AppStrings.DetailTelephoneText; }
        }

        public string AroundHeader
        {
            get { return AppStrings.AroundHeader; }
        }

        public string MoreInfoText
        {
            get { return AppStrings.MoreInfoText; }
        }

        public string CollectionIcon
        {
            get
            {
                const string URI = "/Rendarix.View.ValdeVex;component/Images/Common/Collection.png";
                return URI;
            }
        }

        public override void Dispose()
        {
            m_curPoi = null;
            base.Dispose();
        }
    }
}
