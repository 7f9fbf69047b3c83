/*
 * View model for a name search page. It forwards searches to a NameSearchViewModel built around
 * the given POIComponent and records each new search term in the InputProvider history. It also
 * keeps POIMatchList filled with the history entries that start with the current text.
 * PropertyChanged is raised for NameSearchCode and POIMatchList so bound views refresh, and the UI
 * region supplies fixed display strings.
 */
using System;
using System.Linq;
using Elnodor.LBS;
using Elnodor.LBS.Components;
using System.ComponentModel;
using Rendarix.View.Common;
using System.Collections.ObjectModel;

namespace Rendarix.View.ValdeVex
{
    public class NameSearchPageViewModel : INotifyPropertyChanged,IDisposable
    {
        private ObservableCollection<string> m_matchList = new ObservableCollection<string>();
        private string m_nameSearchCode;


        public NameSearchPageViewModel(POIComponent component,InputProvider inputProvider)
        {
            InputProvider = inputProvider;
            POIResult = new NameSearchViewModel(component);
        }


        public InputProvider InputProvider
        {
            get;
            set;
        }

        public string NameSearchCode
        {
            get
            {
                return m_nameSearchCode;
            }
            set
            {
                m_nameSearchCode = value;
                RaisePropertyChanged("NameSearchCode");
            }
        }

        public ObservableCollection<string> POIMatchList
        {
            get
            {
                return m_matchList;
            }
            set
            {
                // Raises PropertyChanged only when a different collection instance is assigned.
                // Adding to or clearing the current collection is reported by the collection
                // itself.
                if (m_matchList != value)
                {
                    m_matchList = value;
                    RaisePropertyChanged("POIMatchList");
                }
            }
        }

        public NameSearchViewModel POIResult
        {
            get;
            private set;
        }

        public void UpdateHistoryList(string text)
        {
            // With an empty history, the match list is left as it is, not cleared. Otherwise it is
            // rebuilt by prefix: history ["ab", "ac", "b"] with text "a" gives ["ab", "ac"]. Empty
            // text matches every entry, and null text makes StartsWith throw.
            if (InputProvider.NameSearchInput.Count > 0)
            {

                POIMatchList.Clear();

                foreach (var item in InputProvider.NameSearchInput)
                {
                    if (item.StartsWith(text))
                    {
                        POIMatchList.Add(item);
                    }                   

                }

            }
        }

        public void BeginSearchNameResult(string addrCode,string poiName, int longitude, int latitude, bool gpsEnable,
                                            Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // NameSearchCode is set before the request starts. Completion and failure are reported
            // only through the two callbacks handed on to POIResult.
            NameSearchCode = poiName;
            POIResult.BeginRequest(addrCode,poiName, longitude, latitude, gpsEnable, completeProcess, failProcess);                        
            // A term already in the history is not added again. In either case the match list is
            // then refreshed using the term as its prefix.
            if (!InputProvider.NameSearchInput.Contains(poiName))
            {
                InputProvider.Add(poiName, InputType.名称检索);
            }            
            UpdateHistoryList(poiName);
        }

        /// <summary>
        /// Fetches further results for the search started by BeginSearchNameResult, through the
        /// same POIResult.
        /// </summary>
        public void ContinueSearchPOIResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            POIResult.ContinueRequest(completeProcess, failProcess);                      
        }

        public void Abort()
        {            
            POIResult.Abort();
        }

        public void Dispose()
        {
            // After Dispose the match list is null, so UpdateHistoryList and BeginSearchNameResult
            // must not be called again.
            POIMatchList = null;
            POIResult.Dispose(); 
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region UI
        public string SearchTitleText
        {
            get
            {
                return "搜索";
            }
        }

        public string NameHeaderText
        {
            get
            {
                return "名称";
            }
        }

        public string PerformSearchIcon
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Common/Search.png";
            }
        }

        public string NameSearchDefaultText
        {
            get
            {
                return "输入名称或首字母";
            }
        }

        public string MoreInfoText
        {
            get
            {
                return "更多";
            }
        }

        public string ResultHeaderText
        {
            get
            {
                return "结果";
            }
        }

        #endregion
    }
}
