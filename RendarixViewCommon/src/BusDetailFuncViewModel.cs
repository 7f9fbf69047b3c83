/*
 * Fetches one bus line by its guid through a shared BusComponentEx and exposes the result as a
 * bindable BusLineInfo property. A caller starts a request with either BeginRequest overload. Each
 * overload builds its protocol callback through GenerateCallback. On success, that callback posts
 * the assignment and the caller's completion action to the UI Dispatcher. On a listed failure
 * result, it hands a RequestExceptionEventArgs to the caller's failure action.
 */
using Elnodor.LBS;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Elnodor.WindowsPhone.Net;

namespace Rendarix.View.Common
{
    public class BusDetailFuncViewModel : INotifyPropertyChanged, IDisposable
    {
        private Elnodor.LBS.BusLineInfo m_busLineInfo;
        /// <summary>
        /// Both dependencies are kept for the life of the object. The component carries every
        /// request and abort, and the dispatcher is where successful results are applied so that
        /// bound UI sees them on its own thread.
        /// </summary>
        public BusDetailFuncViewModel(BusComponentEx busComponentEx, Dispatcher dispatcher)
        {

            BusComponentEx = busComponentEx;
            Dispatcher = dispatcher;

        }

        private BusComponentEx BusComponentEx { get; set; }

        private Dispatcher Dispatcher { get; set; }

        public BusLineInfo BusLineInfo
        {
            get { return m_busLineInfo; }
            set
            {
                // The comparison uses !=, so assigning a value that compares equal raises no
                // PropertyChanged.
                if (m_busLineInfo != value)
                {
                    m_busLineInfo = value;
                    RaisePropertyChanged("BusLineInfo");

                }
            }
        }

        private NetProtocolCallback<Elnodor.LBS.BusLineByGuidProtocol.Args, Elnodor.LBS.BusLineByGuidProtocol.Result> 
            GenerateCallback(Action completeProcess, Action<object,RequestExceptionEventArgs> failProcess)
        {

            // The success branch posts to Dispatcher, but each failure branch calls failProcess
            // directly on whichever thread runs this callback, so a failure handler that touches
            // UI must marshal itself. A ResultType not listed here matches no case, and neither
            // action runs.
            return new NetProtocolCallback<BusLineByGuidProtocol.Args, BusLineByGuidProtocol.Result>(
                (args, result) =>
                    {

                        switch (result.ResultType)
                        {
                            case Elnodor.WindowsPhone.Net.ProtocolResultType.Success:
                                {
                                // BusLineInfo is set before completeProcess runs, so bindings are
                                // notified and the completion action already sees the new line.
                                Dispatcher.BeginInvoke(()=>
                                                           {
                                                             
                                                               BusLineInfo = result.Content;
                                                               completeProcess();
                                                             
                                                                
                                                           });

                                }
                                break;

                            case Elnodor.WindowsPhone.Net.ProtocolResultType.NoResult:
                                {
                                    
                                    // Every failure passes this view model as sender, paired with
                                    // a message constant and the same ProtocolResultType it
                                    // arrived with.
                                    failProcess(this,new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult));
                                }
                                break;
                            case Elnodor.WindowsPhone.Net.ProtocolResultType.Timeout:
                                {
                                    
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout));
                                }
                                break;
                            case Elnodor.WindowsPhone.Net.ProtocolResultType.NetException:
                                {
                                    
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException));
                                }
                                break;
                            case Elnodor.WindowsPhone.Net.ProtocolResultType.Canceled:
                                {
                                    
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled));
                                }
                                break;
                        }
                       
                    });


        }

        public void BeginRequest(BusLineInfo busLineInfo, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // AbortGuidProtocol is called on the shared component before the new request is
            // issued.
            BusComponentEx.AbortGuidProtocol();
            // busLineInfo must not be null, since its Guid is read here and sent in string form.
            var arg = new BusLineByGuidProtocol.Args { Guid = busLineInfo.Guid.ToString() };
            BusComponentEx.AsyncRequestGuid(arg, GenerateCallback(completeProcess, failProcess));
        }
        /// <summary>
        /// Same sequence as the other overload, for a caller that already holds the guid string,
        /// which is sent unchanged.
        /// </summary>
        public void BeginRequest(string guid, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            BusComponentEx.AbortGuidProtocol();
            var arg = new BusLineByGuidProtocol.Args { Guid = guid };
            BusComponentEx.AsyncRequestGuid(arg, GenerateCallback(completeProcess, failProcess));
        }
        /// <summary>
        /// Calls the component's general Abort, not the AbortGuidProtocol used before each request.
        /// </summary>
        public void Abort()
        {
            BusComponentEx.Abort();
        }

        #region InotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }

        #endregion
        #region IDisposable
        /// <summary>
        /// Drops every PropertyChanged subscriber and the cached line. A success arriving later
        /// would still assign BusLineInfo, just with no one notified.
        /// </summary>
        public void Dispose()
        {
          PropertyChanged = null;
          m_busLineInfo = null;
        }
        #endregion
    }
}
