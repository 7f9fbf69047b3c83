/*
 * Keeps a local list of feedback items stored through LINQ to SQL and exchanges feedback with a
 * server through a get protocol and a send protocol. The list loads lazily on first read, and Add,
 * Delete and Modify share one data context so the list and the stored rows change together. A
 * fetch asks for messages after a start time and saves the first returned item's time for the next
 * fetch.
 */
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using System;
using System.Collections.ObjectModel;
using System.Data.Linq;
using System.Linq;

namespace Elnodor.LBS.FeedBack
{
    public class FeedBackComponent
    {
        /// <summary>
        /// Reading runs Load while the list is null; after loading, Load returns early, so a null
        /// set here stays null.
        /// </summary>
        public ObservableCollection<FeedBackItem> FeedBackItems
        {
            get
            {
                if (m_items == null)
                {
                    Load();
                }
                return m_items;
            }
            set
            {
                if (m_items != value)
                {
                    m_items = value;
                }
            }
        }
        private FeedBackDataContext m_dataContext;
        private ObservableCollection<FeedBackItem> m_items;
        private FeedbackGetProtocol m_feedbackGetProtocol;
        private FeedbackSendProtocol m_feedbackSendProtocol;
        private bool m_isLoaded;
        
        private string m_appkey, m_uuid;
        private int m_version;



        /// <summary>
        /// Every request carries the app key, the uuid and the version stored here.
        /// </summary>
        public FeedBackComponent(string domainName, ushort port,string appkey,string uuid,int version)
        {
            m_feedbackGetProtocol = new FeedbackGetProtocol(domainName, port);
            m_feedbackSendProtocol = new FeedbackSendProtocol(domainName, port);
            m_appkey = appkey;
            m_uuid = uuid;
            m_version = version;
        }
        public void Load()
        {
            if (m_isLoaded)
            {
                return;
            }
            m_dataContext = new FeedBackDataContext(FeedBackDataContext.s_connectString);
            // A missing database is created, then a new context is opened on it before the query
            // runs.
            if (!m_dataContext.DatabaseExists())
            {
                m_dataContext.CreateDatabase();
                m_dataContext.Dispose();
                m_dataContext = new FeedBackDataContext(FeedBackDataContext.s_connectString);
            }
            var items = from item in m_dataContext.FeedBackItems select item;
            m_items = new ObservableCollection<FeedBackItem>(items);
            m_isLoaded = true;
        }
        /// <summary>
        /// Scans from the list's end for the first SaveTime that is not negative and returns the
        /// larger of it and the stored time; for example, a local 500 against a stored 300 gives
        /// 500, and an empty list leaves 0.
        /// </summary>
        private double GetStartTime()
        {
            double mStartTime = 0;
            for (int i = FeedBackItems.Count - 1; i >= 0; i--)
            {
                if (FeedBackItems[i].SaveTime >= 0)
                {
                    mStartTime = FeedBackItems[i].SaveTime;
                    break;
                }
            }
            var t = FeedBackFileSetting.LastestFeedBackTime;
            if (mStartTime > t)
            {
                FeedBackFileSetting.LastestFeedBackTime = t;
                return mStartTime;
            }
            return t;
        }
        public void Delete(FeedBackItem item)
        {
            // Reading FeedBackItems first ensures Load has opened m_dataContext.
            this.FeedBackItems.Remove(item);
            m_dataContext.FeedBackItems.DeleteOnSubmit(item);
            m_dataContext.SubmitChanges();
        }
        public void Add(FeedBackItem item)
        {
            this.FeedBackItems.Add(item);
            m_dataContext.FeedBackItems.InsertOnSubmit(item);
            m_dataContext.SubmitChanges();
        }
        public void Modify(FeedBackItem item)
        {

            // Commits pending changes only, so the item must already be tracked by this context
            // and edited in place.
            m_dataContext.SubmitChanges();
        }
        public void Abort()
        {
            m_feedbackGetProtocol.Abort();
            m_feedbackSendProtocol.Abort();
        }
        public void AsyncGetMessage(NetProtocolCallback<FeedbackGetProtocol.Args, FeedbackGetProtocol.Result> callback)
        {
            var args = new FeedbackGetProtocol.Args()
            {
                appkey = m_appkey,
                uuid = m_uuid,
                start_time = GetStartTime()
            };
            m_feedbackGetProtocol.AsyncRequest(args, (argss, result) =>
            {
                // Only a successful reply with items moves the stored time; the caller's callback
                // runs in every case.
                if (result.ResultType == ProtocolResultType.Success && result.Content.Length > 0)
                {
                    FeedBackFileSetting.LastestFeedBackTime = result.Content[0].SaveTime;
                }
                callback(argss, result);
            });
        }
        public void AsyncSendMessage(string message, NetProtocolCallback<FeedbackSendProtocol.Args, FeedbackSendProtocol.Result<bool>> callback)
        {
            var args = new FeedbackSendProtocol.Args()
            {
                Appkey = m_appkey,
                UUid = m_uuid,
                Message = message,
                Version = m_version
            };
            // The sent message is not added to FeedBackItems here.
            m_feedbackSendProtocol.AsyncRequest(args, callback);
        }

    }
}
