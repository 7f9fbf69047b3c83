/*
 * View model for a bus search page with two searches, one by line and one by station. For each
 * search it keeps the typed text, a list of earlier inputs that start with that text, and a result
 * view model built from the bus components passed to the constructor. BeginSearchBusResult and
 * BeginSearchStationResult set the text, start the request, add the input to the InputProvider
 * history when it is new, and refresh the match list. Abort and Dispose forward to both result
 * models, and bindings are updated through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using Elnodor.LBS;
using Elnodor.LBS.Components;
using System.IO.IsolatedStorage;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class VehicleSearchPageViewModel : INotifyPropertyChanged, IDisposable
    {
        private String m_vehicleSearchCode;
        /// <summary>
        /// Created up front so that bindings and UpdateVehicleHistoryList can use it before any
        /// setter runs. Dispose sets it to null, after which the Update methods would throw.
        /// </summary>
        private ObservableCollection<String> m_matchList = new ObservableCollection<String>();

        private String m_stationSearchCode;
        private ObservableCollection<String> m_stationMatchList = new ObservableCollection<String>();

        public VehicleSearchPageViewModel(BusComponentEx busComponentEx, BusStationComponent busStationComponent, InputProvider inputProvider)
        {
            this.InputProvider = inputProvider;

            this.VehicleResult = new VehicleSearchViewModel(busComponentEx);
            this.StationResult = new StationSearchViewModel(busStationComponent);
        }

        public InputProvider InputProvider
        {
            get;
            set;
        }

        public String VehicleSearchCode
        {
            get
            {
                return m_vehicleSearchCode;
            }

            set
            {
                this.m_vehicleSearchCode = value;
                // Raised on every set, even when the text is unchanged, unlike the list setters
                // below, which compare references first.
                this.RaisePropertyChanged("VehicleSearchCode");
            }
        }

        public ObservableCollection<String> VehicleMatchList
        {
            get
            {
                return m_matchList;
            }

            set
            {
                // Compares references: assigning the same collection raises nothing, while
                // assigning null over a filled list, as Dispose does, raises a change.
                if (m_matchList != value)
                {
                    this.m_matchList = value;
                    this.RaisePropertyChanged("VehicleMatchList");
                }
            }
        }

        public VehicleSearchViewModel VehicleResult
        {
            get;
            private set;
        }

        public String StationSearchCode
        {
            get
            {
                return m_stationSearchCode;
            }

            set
            {
                m_stationSearchCode = value;
                this.RaisePropertyChanged("StationSearchCode");
            }
        }

        public ObservableCollection<String> StationMatchList
        {
            get
            {
                return m_stationMatchList;
            }

            set
            {
                if (m_stationMatchList != value)
                {
                    m_stationMatchList = value;
                    this.RaisePropertyChanged("StationMatchList");
                }
            }
        }

        public StationSearchViewModel StationResult
        {
            get;
            private set;
        }

        public void UpdateVehicleHistoryList(String text)
        {
            // With no history the match list is left as it was rather than cleared. Otherwise
            // entries are matched by culture-sensitive prefix in history order. For example,
            // history 101, 10A, 20 with text 10 gives 101, 10A. Empty text keeps every entry, and
            // null text makes StartsWith throw.
            if (this.InputProvider.BusSearchInput.Count > 0)
            {
                this.VehicleMatchList.Clear();

                foreach (var s in this.InputProvider.BusSearchInput)
                {
                    if (s.StartsWith(text))
                    {
                        this.VehicleMatchList.Add(s);
                    }
                }
            }
        }

        public void UpdateStationHistoryList(String text)
        {
            // Same steps as UpdateVehicleHistoryList, applied to the station history and the
            // station match list.
            if (this.InputProvider.StationSearchInput.Count > 0)
            {
                this.StationMatchList.Clear();

                foreach (var s in this.InputProvider.StationSearchInput)
                {
                    if (s.StartsWith(text))
                    {
                        this.StationMatchList.Add(s);
                    }
                }
            }
        }

        public void BeginSearchBusResult(String addrCode, String lineName, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            // The text is set first so the bound box shows the searched line while the request
            // runs.
            this.VehicleSearchCode = lineName;
            this.VehicleResult.BeginRequest(addrCode, lineName, completeProcess, failProcess);
            // The Contains check keeps a line name from entering the history twice.
            if (!this.InputProvider.BusSearchInput.Contains(lineName))
            {
                this.InputProvider.Add(lineName, InputType.公交路线);
            }
            // Refreshing with the full line name narrows the matches to history entries that begin
            // with it.
            this.UpdateVehicleHistoryList(lineName);
        }

        public void BeginSearchStationResult(String addrCode, String stationName, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            this.StationSearchCode = stationName;
            this.StationResult.BeginRequest(addrCode, stationName, completeProcess, failProcess);
            if (!this.InputProvider.StationSearchInput.Contains(stationName))
            {
                this.InputProvider.Add(stationName, InputType.公交站点);
            }
            this.UpdateStationHistoryList(stationName);
        }

        public void Abort()
        {
            // Stops both requests, whichever of them is running.
            this.VehicleResult.Abort();
            this.StationResult.Abort();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(String propertyName)
        {
            // With no subscribers PropertyChanged is null, so the check avoids a
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Nulling the lists raises change notifications for both before the result models are
            // disposed.
            this.VehicleMatchList = null;
            this.StationMatchList = null;

            this.VehicleResult.Dispose();
            this.StationResult.Dispose();
        }

        #endregion

        #region Text Property
        public String SearchBusText
        {
            get
            {
                // Fixed display strings exposed as properties so XAML labels can bind to the same
                // DataContext.
                return "查公交";
            }
        }

        public String VehicleHeaderText
        {
            get
            {
                return "线路";
            }
        }

        public String StationHeaderText
        {
            get
            {
                return "站点";
            }
        }

        #endregion

        #region Image Property        
        public String PerformSearchIcon
        {
            get
            {
                // Component path into this assembly's Images folder, in the same
                // /Assembly;component form as the page URIs.
                return "/Rendarix.View.ValdeVex;component/Images/Common/Search.png";
            }
        }

        #endregion   
     
        public String VehicleSearchDefaultText
        {
            get
            {
                return "输入要查询的公交线路";
            }
        }

        public String StationSearchDefaultText
        {
            get
            {
                return "输入要查询的公交站点";
            }
        }
    }
}
