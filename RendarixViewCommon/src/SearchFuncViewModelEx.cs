/*
 * Pairs a POI search view model with a bus search view model and forwards each public call to one
 * of them or to both. Both are created in the constructor from the components passed in. The
 * callers' completion and failure delegates are handed on unchanged, so the inner view models
 * decide when they run. After Dispose, both properties are null, so any forwarding call then
 * throws a NullReferenceException.
 */
using Elnodor.LBS;
using Elnodor.WindowsPhone;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 在原有基础上，添加了BusComponent
    /// </summary>
    public class SearchFuncViewModelEx : System.ComponentModel.INotifyPropertyChanged,System.IDisposable
    {
        /// <summary>
        /// The screen is only given to the POI view model; the bus view model gets the bus
        /// component alone.
        /// </summary>
        public SearchFuncViewModelEx(POIComponent poiComponent, BusComponentEx busComponent, Screen screen)
        {
            POIViewModel = new POISearchFuncViewModel(poiComponent, screen);
            BusViewModel = new BusSearchFuncViewModel(busComponent);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Each inner view model is disposed and its property is set to null; a second call finds
        /// both null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (POIViewModel != null)
            {
                POIViewModel.Dispose();
                POIViewModel = null;
            }

            if (BusViewModel != null)
            {
                BusViewModel.Dispose();
                BusViewModel = null;
            }
        }

        /// <summary>
        /// The setter is public, so a caller can swap the instance; Dispose disposes whichever
        /// instance is set at that time.
        /// </summary>
        public POISearchFuncViewModel POIViewModel
        {
            get;
            set;
        }

        public BusSearchFuncViewModel BusViewModel
        {
            get;
            set;
        }


        public void UpdatePOIHistoryList(string text)
        {
            POIViewModel.UpdateHistoryList(text);
        }

        public void UpdateBusHistoryList(string text)
        {
            BusViewModel.UpdateHistoryList(text);
        }

        public void UpdateClassResult()
        {
            POIViewModel.UpdateClassResult();
        }

        /// <summary>
        /// 开始关键字搜索请求
        /// </summary>
        public void BeginSearchNameResult(string addrCode, string poiName, int longitude, int latitude, bool gpsEnable,
            System.Action completeProcess, System.Action<object, RequestExceptionEventArgs> failProcess)
        {
            // The city code, keyword, coordinates and GPS flag go to the POI view model unchanged.
            POIViewModel.BeginSearchNameResult(addrCode, poiName, longitude, latitude, gpsEnable, completeProcess, failProcess);
        }

        /// <summary>
        /// 继续关键字搜索POI结果集
        /// </summary>
        public void ContinueSearchNameResult(System.Action completeProcess, System.Action<object, RequestExceptionEventArgs> failProcess)
        {
            // The name-search continuation maps to the POI view model's ContinueSearchPOIResult.
            POIViewModel.ContinueSearchPOIResult(completeProcess, failProcess);
        }

        /// <summary>
        /// 开始类别搜索请求
        /// </summary>
        public void BeginSearchClassResult(string poiTypeCode,
            System.Action completeProcess, System.Action<object, RequestExceptionEventArgs> failProcess)
        {
            POIViewModel.BeginSearchClassResult(poiTypeCode, completeProcess, failProcess);
        }

        /// <summary>
        /// 继续搜索类别结果：添加分页加载
        /// </summary>
        public void ContinueSearchClassResult(System.Action completeProcess, System.Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Paging for class results is handled inside the POI view model; this only passes the
            // delegates along.
            POIViewModel.ContinueSearchClassResult(completeProcess, failProcess);
        }

        public void BeginSearchBusResult(string addrCode, string lineName,
            System.Action completeProcess, System.Action<object, RequestExceptionEventArgs> failProcess)
        {
            BusViewModel.BeginSearchBusResult(addrCode, lineName, completeProcess, failProcess);
        }

        public void ContinueSearchBusResult(System.Action completeProcess, System.Action<object, RequestExceptionEventArgs> failProcess)
        {
            BusViewModel.ContinueSearchBusResult(completeProcess, failProcess);
        }

        /// <summary>
        /// 终止所有请求并退出
        /// </summary>
        public void AllAbort()
        {
            // The POI side is stopped through its AllAbort, while the bus side is stopped through
            // Abort, the same call used by BusSearchAbort.
            POIViewModel.AllAbort();
            BusViewModel.Abort();
        }

        /// <summary>
        /// 终止关键字搜索请求
        /// </summary>
        public void NameSearchAbort()
        {
            POIViewModel.NameSearchAbort();
        }

        /// <summary>
        /// 终止类别搜索请求
        /// </summary>
        public void ClassSearchAbort()
        {
            POIViewModel.ClassSearchAbort();
        }

        /// <summary>
        /// 终止公交搜索请求
        /// </summary>
        public void BusSearchAbort()
        {
            BusViewModel.Abort();
        }
    }
}
