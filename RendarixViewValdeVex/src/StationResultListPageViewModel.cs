/*
 * Wraps a VehicleSearchViewModel built from the given bus component and forwards station requests,
 * Abort and Dispose to it. StationName is plain storage that none of these methods reads.
 */
using System;
using Elnodor.WindowsPhone;
using System.Windows;
using Elnodor.LBS;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class StationResultListPageViewModel : IDisposable
    {
        public StationResultListPageViewModel(BusComponentEx component)
        {
            VehicleResult = new VehicleSearchViewModel(component);
        }

        /// <summary>
        /// The completion and failure callbacks go to the inner view model unchanged, along with
        /// the address code and station name.
        /// </summary>
        public void BeginRequestLines(string addrCode, string stationName, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            VehicleResult.BeginRequestStation(addrCode, stationName, completeProcess, failProcess);
        }

        public void Abort()
        {
            VehicleResult.Abort();
        }

        public VehicleSearchViewModel VehicleResult { get; private set; }
        public string StationName { get; set; }

        #region IDispose成员
        public void Dispose()
        {
            VehicleResult.Dispose();
        }
        #endregion
    }
}
