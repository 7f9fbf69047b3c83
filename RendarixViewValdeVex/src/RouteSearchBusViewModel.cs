/*
 * Runs bus route searches through a shared WalkOrBusComponent and keeps the last successful result
 * for binding. BeginRequest aborts any earlier request and passes a callback built by
 * ProcessWalkOrBusRoute. On success, the result is stored and wrapped on the given dispatcher
 * before completeProcess runs. Every other handled result type calls failProcess straight from the
 * callback, with a matching message and result type. Dispose clears the stored results but does
 * not abort a request.
 */
using System;
using System.Windows.Threading;

using Elnodor.WindowsPhone.Net;

using Elnodor.LBS;
using Elnodor.WindowsPhone;

using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class RouteSearchBusViewModel : IDisposable
    {
        public RouteSearchBusViewModel(WalkOrBusComponent wobComponent, Dispatcher patcher)
        {
            WalkOrBusComponent = wobComponent;
            Dispatcher = patcher;
        }

        private WalkOrBusComponent WalkOrBusComponent { get; set; }

        private Dispatcher Dispatcher { get; set; }

        public WalkOrBusRouteCollection RouteCollection { get; set; }
        public BusForUICollection BusForUICollection { get; set; }

        /// <summary>
        /// 开始请求
        /// </summary>
        public void BeginRequest(Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            // Aborting first means a new request replaces an earlier one instead of running
            // alongside it on the same component.
            WalkOrBusComponent.Abort();            
            WalkOrBusComponent.Bus(ProcessWalkOrBusRoute(completeProcess, failProcess));
        }

        /// <summary>
        /// 放弃请求
        /// </summary>
        public void Abort()
        {
            WalkOrBusComponent.Abort();
        }

        private NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result> ProcessWalkOrBusRoute(Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            // Result types not listed in the switch call neither callback.
            return (args, result) =>
                {
                    switch (result.ResultType)
                    {                        
                        case ProtocolResultType.Success:
                            // Results are stored and completeProcess is called on the dispatcher
                            // thread, so UI code can read RouteCollection and BusForUICollection
                            // inside completeProcess.
                            Dispatcher.BeginInvoke(delegate
                            {
                                RouteCollection = result.Content;
                                BusForUICollection = new BusForUICollection(result.Content.Routes);
                                completeProcess();                               
                            });
                            break;

                        case ProtocolResultType.NoResult:
                            // Failure callbacks run on the callback thread, not through
                            // Dispatcher, so failProcess must marshal any UI work itself.
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult));
                            break;

                        case ProtocolResultType.Timeout:
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout));
                            break;

                        case ProtocolResultType.NetException:
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException));
                            break;

                        case ProtocolResultType.Canceled:
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled));
                            break;
                    }
                };
        }

        /// <summary>
        /// Only the stored results are cleared; the component stays usable and any running request
        /// keeps going.
        /// </summary>
        public void Dispose()
        {
            RouteCollection = null;

            BusForUICollection = null;
        }
    }
}
