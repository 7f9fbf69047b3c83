/*
 * Backs a transit-line search screen: search requests go through a VehicleSearchViewModel built
 * from the given component. Every line name searched is kept in the sorted InputNotes history.
 * UpdateHistoryList filters that history by prefix into BusMatchList and toggles BusNotesVisibile
 * so bound views show or hide suggestions.
 */
namespace Rendarix.View.Common
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    using Elnodor.LBS;

    public class BusSearchFuncViewModel : INotifyPropertyChanged, IDisposable
    {
        private const int AROUND_DISTANCE = 100;

        private VehicleSearchViewModel m_busResult;

        private bool m_notesVisibile;

        private string m_busSearchCode;

        private ObservableCollection<string> m_matchList = new ObservableCollection<string>();

        public BusSearchFuncViewModel(BusComponentEx busComponent)
        {
            m_busResult = new VehicleSearchViewModel(busComponent);
            this.InputNotes = new List<string>();
        }

        public List<string> InputNotes { get; set; }

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">属性的名字.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Releases the search model and clears the reference; calling it twice is harmless because
        /// of the null check.
        /// </summary>
        public void Dispose()
        {
            if (m_busResult != null)
            {
                m_busResult.Dispose();
                m_busResult = null;
            }
        }

        /// <summary>
        /// Does nothing when the history is empty, so the previous matches and visibility stay as
        /// they were. Otherwise it rebuilds BusMatchList with every note that starts with text and
        /// shows the suggestions only when at least one matches. For example, notes 101, 12 and 201
        /// with text "1" give 101 and 12.
        /// </summary>
        public void UpdateHistoryList(string text)
        {
            if (this.InputNotes != null && this.InputNotes.Count > 0)
            {
                this.BusMatchList.Clear();
                foreach (var note in this.InputNotes)
                {
                    // text must not be null here; an empty string matches every note.
                    if (note.StartsWith(text))
                    {
                        this.BusMatchList.Add(note);
                    }
                }

                if (this.BusMatchList.Count > 0)
                {
                    this.BusNotesVisibile = true;
                }
                else
                {
                    this.BusNotesVisibile = false;
                }
            }
        }

        /// <summary>
        /// Starts the request before recording history, so the name is added even if the request
        /// later fails. Duplicates are skipped and the list is re-sorted after each addition. The
        /// suggestions are hidden afterwards.
        /// </summary>
        public void BeginSearchBusResult(string addrCode, string lineName, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            this.BusSearchCode = lineName;
            this.BusResult.BeginRequest(addrCode, lineName, completeProcess, failProcess);
            if (!this.InputNotes.Contains(lineName))
            {
                this.InputNotes.Add(lineName);
                this.InputNotes.Sort();
            }

            this.BusNotesVisibile = false;
        }

        public void ContinueSearchBusResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            this.BusResult.ContinueRequest(completeProcess, failProcess);
        }

        public void Abort()
        {
            this.BusResult.Abort();
        }

        public bool BusNotesVisibile 
        {
            get
            {
                return m_notesVisibile;
            }

            set
            {
                // Notifies only on a real change, so repeated assignments of the same value stay
                // quiet.
                if (m_notesVisibile != value)
                {
                    m_notesVisibile = value;
                    this.RaisePropertyChanged("BusNotesVisibile");
                }
            }
        }

        public string BusSearchCode
        { 
            get
            {
                return this.m_busSearchCode;
            }

            // Unlike the other setters, this one notifies even when the value is unchanged.
            set
            {
                this.m_busSearchCode = value;
                this.RaisePropertyChanged("BusSearchCode");
            }
        }

        public ObservableCollection<string> BusMatchList 
        {
            get 
            { 
                return m_matchList; 
            }
            set
            {
                if (m_matchList != value) 
                {
                    m_matchList = value;
                    this.RaisePropertyChanged("BusMatchList");
                }
            }
        }

        public VehicleSearchViewModel BusResult
        {
            get
            {
                return m_busResult;
            }
            // Replacing the search model raises no change notification and does not dispose the
            // previous instance.
            set
            {
                this.m_busResult = value;
            }
        }
    }
}
