/*
 * Wraps a FeedBackComponent for a feedback page: fetching, sending, deleting and adding messages
 * all go to that component, and its item collection is exposed for binding. Callers get instances
 * from the static Create, which uses whichever ICreator is stored in Creator. The default creator
 * builds this base class around its FeedBackComponent property. Each Begin* call wraps the
 * caller's success and failure actions in a callback that turns the protocol's result type into
 * either the success action or a RequestExceptionEventArgs for the failure action. ActionCommand
 * adapts a plain delegate to ICommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Elnodor.LBS;
using Elnodor.LBS.FeedBack;
using Elnodor.WindowsPhone.Net;

namespace Rendarix.View.Common
{
    /// <summary>
    /// Keeps no message state of its own. FeedBackItems, AddItem and DeleteItem all act on the
    /// component passed to the constructor.
    /// </summary>
    public class FeedBackPageViewModelBase
    {

        /// <summary>
        /// Public and writable so another ICreator can supply a subclass. Create() always goes
        /// through whichever creator is set here.
        /// </summary>
        public static ICreator Creator = new DefaultViewModel();

        private class DefaultViewModel : ICreator
        {
            public Elnodor.LBS.FeedBack.FeedBackComponent FeedBackComponent
            {
                get;
                set;
            }

            /// <summary>
            /// FeedBackComponent must be assigned before this call. Otherwise the view model gets a
            /// null component.
            /// </summary>
            public FeedBackPageViewModelBase Create()
            {
                return new FeedBackPageViewModelBase(this.FeedBackComponent);
            }
        }

        /// <summary>
        /// Implementations hold the component and build a view model from it. A replacement can
        /// return a subclass that overrides FeedBackHeader or Advise.
        /// </summary>
        public interface ICreator
        {
            FeedBackComponent FeedBackComponent
            {
                get;
                set;
            }

            FeedBackPageViewModelBase Create();
        }

        private FeedBackComponent m_feedBackComponent;

        /// <summary>
        /// A null component is stored as is. The first member that uses it then throws
        /// NullReferenceException.
        /// </summary>
        public FeedBackPageViewModelBase(FeedBackComponent feedBackComponent)
        {
            this.m_feedBackComponent = feedBackComponent;
        }

        /// <summary>
        /// On success the fetched messages are added to the component on the UI thread before
        /// completeProcess runs. Failures call failProcess directly on the callback's thread.
        /// </summary>
        private NetProtocolCallback<FeedbackGetProtocol.Args, FeedbackGetProtocol.Result> GenerateGetCallback(Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            // The switch has no default branch. A result type other than the five handled calls
            // neither action.
            return (args, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:

                        FeedBackItem[] received = result.Content;
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                            {
                                // Items are passed to Add from the last array element to the
                                // first. Reversing this loop changes the order the component
                                // receives them.
                                for (int i = received.Length - 1; i >= 0; i--)
                                {
                                    this.m_feedBackComponent.Add(received[i]);
                                }
                                completeProcess();
                            });
                        break;

                    // Each failure case calls failProcess with this view model as sender and a
                    // message that matches the result type.
                    case ProtocolResultType.NoResult:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult)); break;
                    case ProtocolResultType.Timeout:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout)); break;
                    case ProtocolResultType.NetException:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException)); break;
                    case ProtocolResultType.Canceled:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled)); break;
                }
            };
        }

        /// <summary>
        /// Builds the callback for BeginSendMessage. The Boolean in the result type is never read,
        /// so success means only that the protocol reported Success.
        /// </summary>
        private NetProtocolCallback<FeedbackSendProtocol.Args, FeedbackSendProtocol.Result<Boolean>> GenerateSendCallback(Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            return (args, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        // Unlike the get path, success is not dispatched. completeProcess runs on
                        // the callback's thread.
                        completeProcess(); break;
                    case ProtocolResultType.NoResult:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult)); break;
                    case ProtocolResultType.Timeout:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout)); break;
                    case ProtocolResultType.NetException:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException)); break;
                    case ProtocolResultType.Canceled:
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled)); break;
                }
            };
        }

        /// <summary>
        /// Returns at once. getSuccess runs later on the UI thread after the fetched items are
        /// added, and getFail runs on the callback's thread.
        /// </summary>
        public void BeginGetMessage(Action getSuccess, Action<Object, RequestExceptionEventArgs> getFail)
        {
            this.m_feedBackComponent.AsyncGetMessage(this.GenerateGetCallback(getSuccess, getFail));
        }

        /// <summary>
        /// Both actions run on the callback's thread, because the send callback dispatches neither
        /// of them.
        /// </summary>
        public void BeginSendMessage(String message, Action sendSuccess, Action<Object, RequestExceptionEventArgs> sendFail)
        {
            this.m_feedBackComponent.AsyncSendMessage(message, this.GenerateSendCallback(sendSuccess, sendFail));
        }

        /// <summary>
        /// Cancels through the component. If the component then reports Canceled, the pending
        /// request's fail action gets RequestExceptionMessage.Canceled.
        /// </summary>
        public void Abort()
        {
            this.m_feedBackComponent.Abort();
        }

        public void DeleteItem(FeedBackItem item)
        {
            this.m_feedBackComponent.Delete(item);
        }

        public void AddItem(FeedBackItem item)
        {
            this.m_feedBackComponent.Add(item);
        }


        /// <summary>
        /// Reads through to the component on every get instead of holding a collection of its own.
        /// </summary>
        public ObservableCollection<FeedBackItem> FeedBackItems
        {
            get { return this.m_feedBackComponent.FeedBackItems; }
        }

        /// <summary>
        /// Virtual so subclasses can change the page text.
        /// </summary>
        public virtual String FeedBackHeader
        {
            get { return "反馈意见"; }
        }

        /// <summary>
        /// Overridable like FeedBackHeader. The base version returns a fixed string.
        /// </summary>
        public virtual String Advise
        {
            get { return "将在两个工作日内回复"; }
        }

        /// <summary>
        /// Uses Creator as it is at call time, so replacing Creator affects only later calls.
        /// </summary>
        public static FeedBackPageViewModelBase Create()
        {
            return FeedBackPageViewModelBase.Creator.Create();
        }
    }

    /// <summary>
    /// The command parameter supplied by the binding is passed straight to the wrapped action.
    /// </summary>
    public class ActionCommand : System.Windows.Input.ICommand
    {
        System.Action<object> m_execute;
        public ActionCommand(System.Action<object> action)
        {
            this.m_execute = action;
        }

        /// <summary>
        /// Always executable, so CanExecuteChanged is never raised.
        /// </summary>
        public bool CanExecute(object parameter)
        {

            return true;

        }

        /// <summary>
        /// Declared only to satisfy ICommand. No code here raises it.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // A null action given to the constructor is not caught there and throws
            // NullReferenceException here instead.
            this.m_execute(parameter);
        }
    }
}
