/*
 * Requests a walking route through WalkOrBusComponent and exposes the result for binding.
 * BeginRequest wraps the caller's success and failure actions in a protocol callback. On success
 * the results are stored and the success action runs on the given Dispatcher, while failure
 * results call the failure action straight from the callback. Dispose only drops the stored
 * collections.
 */
using System;
using System.Runtime.CompilerServices;
using Rendarix.View.Common;
using Elnodor.LBS.View;
using System.Windows;
using Elnodor.LBS;
using Elnodor.WindowsPhone.Net;
using System.Windows.Threading;

namespace Rendarix.View.ValdeVex
{
    public class RouteSearchWalkViewModel : IDisposable
    {
        public RouteSearchWalkViewModel(WalkOrBusComponent wobComponent, Dispatcher patcher)
        {
            WalkOrBusComponent = wobComponent;
            Dispatcher = patcher;
        }

        private WalkOrBusComponent WalkOrBusComponent { get; set; }
        private Dispatcher Dispatcher { get; set; }
        public WalkOrBusRouteCollection RouteCollection { get; set; }
        public WalkForUICollection WalkForUICollection { get; set; }

        public void BeginRequest(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Any request still pending is aborted first, so only one walk request is outstanding
            // at a time.
            WalkOrBusComponent.Abort();
            WalkOrBusComponent.Walk(ProcessWalkOrBusRoute(completeProcess, failProcess));
        }

        public void Abort()
        {
            WalkOrBusComponent.Abort();
        }

        private NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result> ProcessWalkOrBusRoute(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            return new NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result>((args, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        // The collections are set and completeProcess is called through the
                        // Dispatcher, so bindings and the caller's action run on its thread.
                        Dispatcher.BeginInvoke(() =>
                            {
                                RouteCollection = result.Content;
                                WalkForUICollection = new WalkForUICollection(result.Content.Routes);
                                completeProcess();
                            });
                        break;
                    // Failure cases call failProcess directly, not through the Dispatcher, and
                    // pass this view model as sender along with the matching message and result
                    // type.
                    case ProtocolResultType.NoResult:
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
                    // Any other result type calls neither action.
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Does not abort a pending request; call Abort for that.
        /// </summary>
        public void Dispose()
        {
            RouteCollection = null;
            WalkForUICollection = null;
        }
    }
    
}
