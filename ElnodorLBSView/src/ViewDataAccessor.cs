/*
 * Serves map ViewData to foreground callers from a shared sorted collection, and fills gaps on a
 * thread-pool background chain that reads the file cache first and the network second. SyncAsk
 * stamps the data it finds and posts the missing ids as an order. SyncCheckAlive starts
 * AsyncBackgroundProcess when the shared flag is Dead, and SyncTake later collects what the
 * background has prepared for that accessor. Every accessor is registered in a static array with a
 * parallel array of background orders, so one background run serves the orders of all instances.
 * New data goes into a clone of the collection that then replaces the static reference, and
 * entries are evicted by timeline age once it holds more than MAX_BUFFER_SIZE items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 我们希望Facade仅有的接口就是DataManager，于是又制造了这个ViewDataAction
    /// 类，它将在系统内部处理各种View的读取和更改工作，并在恰当的时间通过事件
    /// 发布通知，让DataManager将数据发送至系统。
    /// 这个类并不线程安全，需要使用者自己进行同步访问。
    /// </summary>
    public class ViewDataAccessor
    {
        /// <summary>
        /// Shared zero-length result that SyncTake returns when nothing has been prepared, so
        /// callers never get null.
        /// </summary>
        private static readonly ViewData[] s_emptyViewData = new ViewData[0];
        private static readonly TeleViewConverter s_teleViewConverter = new TeleViewConverter();
        /// <summary>
        /// Guards only the registration in the constructor, where s_traceInstances and
        /// s_backgroundOrderBlockIds are replaced together.
        /// </summary>
        private static readonly object s_traceLocker = new object();
        private static readonly byte[] s_emptyBytes = new byte[0];
        //对任何ViewData反序列化和显示的时候，都需要对这个Collection进行访问
        //因为此访问可能会有来自多个线程的引用，因此建议复制一份它的拷贝使用，
        //以避免不需要的线程同步
        private static volatile ViewDataSortedCollection s_viewDataCollection = new ViewDataSortedCollection();
        //因为总共只会允许有两个线程，后台线程必然只有一个，因此它总是战略需求
        //的，锁定总是不再需要了
        //由于显示算法相当特殊，即使是后台预加载的数据也会受到和数据实例一样的
        //访问保护，因此实际上并不需要提前锁定
        private static ViewDataAccessor[] s_traceInstances = new ViewDataAccessor[0];
        //时间戳的自增计数，一切数据创建之时即记录这个时间戳。- 11.19
        //时间戳数据，将包含使用者和盲跳以外的时间计数。- 11.19
        //另外，使用Q(Queue<D>, InstanceNum, BatchNum>)模式的一切实现，都
        //不再满足要求，即使其允许吃进去的物品是有限FIFO模型的话，也会导致
        //其在弹出时可能结果不符合制定策略请求的条件，所以一切弹出有可能是多物品
        //的设计都必须进行更改。- 11.19
        //时间戳策略将使用延迟求值的设置，满足时间变化时策略可变化的特点。- 11.19
        private static volatile int CurrentTimeLine = 0;
        //和时间直接相关的常量 - 11.19
        private const int MAX_BUFFER_SIZE = 40;
        /// <summary>
        /// Upper bound on how many entries one AsyncHappyBirthday call can evict; it also sizes
        /// m_birthdayIndexArray.
        /// </summary>
        private const int BIRTHDAY_COUNT = 7;
        /// <summary>
        /// An entry becomes evictable when CurrentTimeLine minus its TimeLine exceeds this, that is
        /// after more than fifty SyncAsk calls without being asked for again.
        /// </summary>
        private const int BIRTH_AGE = 50;
        //后台的状态很是烦人，但有时候保持能知道并不是坏事。
        //由于只有一个后台线程，无同步同问题，所以就不挖什么同步结构了 - 2011.11.2
        private static volatile BlackgroundFlag m_blackgroundFlag;
        //获得下次后台加载时能有的数据，只用于后台加载
        private static OrderList[] s_backgroundOrderBlockIds;
        /// <summary>
        /// Last background state reported through BackgroundRunningFlagChanged;
        /// HitBackgroundRunningEvent compares against it so that each change is raised once.
        /// </summary>
        private static bool s_backgroundRunning;
        //执行盲跳功能的动态数据，只用于数据访问线程 - 11.19
        private int[] m_birthdayIndexArray = new int[BIRTHDAY_COUNT];

        /// <summary>
        /// One args object is reused for every NewViewDataGenerated raise, so its NewViewData is
        /// overwritten by the next item and handlers should copy what they need.
        /// </summary>
        private ViewDataEventArgs m_viewDataEventArgs = new ViewDataEventArgs();

        /// <summary>
        /// Pending order posted by the foreground: null means AsyncUpdateOrder has already taken
        /// it, OrderList.Empty means cancel, and anything else is the ids still wanted.
        /// </summary>
        private OrderList m_orderList;
        //在挖一个Listener和Speaker出来之前用着
        private volatile bool DataVersionAvailable;
        //完成一个ViewData的读取之后，由于这个ViewDataAccess总是有来自这个线程的访问需要，故而
        //将这些读取的文件缓存在这个临时列表里，并不进行所得值与现存ViewData的替换，因为这个
        //ViewData可能直接被使用正在使用，导致读取错误
        //如果这个备用列表是静态的，可以导致更容易回收，但是如果我们只是决定静态化一个列表的
        //话，也并不会显得很美妙，所以就用下面这种极端的方案吧 - 2011.11.1
        //在考虑将ViewData的反序列化工作放入后台线程域之后，类变量TempList，允许被后台临时
        //线程放入预先读取完毕的ViewData，而在进程恢复，或是往前台传送过程之中，这个容器才
        //会被首次取空，此时它将被前台线程访问，将数据传递到implementor之中
        //使用Interlocked.Exchange类的线程安全方法进行访问，谁替换了，替换之前的内容就交给
        //谁。
        private List<ViewData> m_preparedViewData;
        /// <summary>
        /// When false, SyncCheckAlive starts nothing, and a running AsyncBackgroundProcess stops at
        /// the top of its next pass.
        /// </summary>
        private bool AsyncProcessEnabled = true;
        /// <summary>
        /// Number of valid slots filled in m_birthdayIndexArray during the current
        /// AsyncHappyBirthday call.
        /// </summary>
        private int m_birthdayIndex;

        /// <summary>
        /// 日志接口
        /// </summary>
        private ViewProtocol ViewProtocal
        {
            get;
            set;
        }

        /// <summary>
        /// File cache consulted by Find before any network request and written through
        /// AsyncSaveFile while network streams are converted.
        /// </summary>
        private ViewFileCache Cache
        {
            get;
            set;
        }

        /// <summary>
        /// Forwards to the static ViewFileCache.CacheEnabled, so setting it through any accessor
        /// affects all of them.
        /// </summary>
        public bool CacheEnabled
        {
            get { return ViewFileCache.CacheEnabled; }
            set { ViewFileCache.CacheEnabled = value; }
        }

        /// <summary>
        /// Reads the static flag shared by every accessor; the default branch only guards against a
        /// value outside the two enum members.
        /// </summary>
        public bool BackgroundProcessRunning
        {
            get
            {
                switch (m_blackgroundFlag)
                {
                    case BlackgroundFlag.Alive:
                        return true;
                    case BlackgroundFlag.Dead:
                        return false;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        //各项通知后台线程状态的通信都在这里 - 2011.11.2
        #region 各类事件和进出方法
        private EventHandler m_backgroundRunningFlagChangedHandler;
        /// <summary>
        /// 通知前台界面，TeleMap是否有在后台工作，这个事件主要是为了通知前台界面
        /// 是否要在此时显示一个模糊框来进行背景覆盖，以便使得界面无法使用，事件的
        /// 触发时机如下：
        /// 1、TeleMap被启动到正式进入初始化；
        /// 2、InitFinish事件被触发之时；
        /// 3、后台线程执行瞬时开始时；
        /// 4、后台线程执行瞬时结束时。
        /// </summary>
        public event EventHandler BackgroundRunningFlagChanged
        {
            // Lock-free subscription: combine with the snapshot, then CompareExchange; if another
            // thread changed the field meanwhile, the returned value differs from the snapshot and
            // the loop retries with it.
            add
            {
                EventHandler prev_value = this.m_backgroundRunningFlagChangedHandler;
                while (true)
                {
                    EventHandler prev = prev_value;
                    EventHandler new_value = (EventHandler)Delegate.Combine(prev, value);
                    prev_value = Interlocked.CompareExchange(ref this.m_backgroundRunningFlagChangedHandler, new_value, prev);
                    if (prev_value == prev)
                        return;
                }
            }
            // Same compare-and-swap retry as add, using Delegate.Remove so concurrent
            // unsubscriptions are not lost.
            remove
            {
                EventHandler prev_value = this.m_backgroundRunningFlagChangedHandler;
                while (true)
                {
                    EventHandler prev = prev_value;
                    EventHandler new_value = (EventHandler)Delegate.Remove(prev, value);
                    prev_value = Interlocked.CompareExchange(ref this.m_backgroundRunningFlagChangedHandler, new_value, prev);
                    if (prev_value == prev)
                        return;
                }
            }
        }
        /// <summary>
        /// Raises with a null EventArgs, so handlers must not dereference the args.
        /// </summary>
        private void RaiseBackgroundRunningFlagChanged()
        {
            if (m_backgroundRunningFlagChangedHandler != null)
            {
                m_backgroundRunningFlagChangedHandler(this, null);
            }
        }
        #endregion

        //在这里进行后台线程运行情况的确定，然后进行事件发送，无非是一些相应的位置
        //的变化，模拟一个爆发式的模型，来选择适当的事件触发 - 2011.11.2
        #region 后台线程运行情况的确定
        private void HitBackgroundRunningEvent()
        {
            // Because both the flag and the remembered state are static, only the accessor whose
            // call first observes a change raises its own event; for example two Dead transitions
            // in a row raise once.
            bool currentState = this.BackgroundProcessRunning;
            if (s_backgroundRunning == currentState)
            {
                return;
            }
            s_backgroundRunning = currentState;
            RaiseBackgroundRunningFlagChanged();
        }
        #endregion

        #region 各类事件和进出方法
        private EventHandler m_dataInvalidHandler;
        /// <summary>
        /// 报告那些下载下来的数据全部失效了
        /// </summary>
        public event EventHandler DataInvalid
        {
            add
            {
                EventHandler prev_value = this.m_dataInvalidHandler;
                while (true)
                {
                    EventHandler prev = prev_value;
                    EventHandler new_value = (EventHandler)Delegate.Combine(prev, value);
                    prev_value = Interlocked.CompareExchange(ref this.m_dataInvalidHandler, new_value, prev);
                    if (prev_value == prev)
                        return;
                }
            }
            remove
            {
                EventHandler prev_value = this.m_dataInvalidHandler;
                while (true)
                {
                    EventHandler prev = prev_value;
                    EventHandler new_value = (EventHandler)Delegate.Remove(prev, value);
                    prev_value = Interlocked.CompareExchange(ref this.m_dataInvalidHandler, new_value, prev);
                    if (prev_value == prev)
                        return;
                }
            }
        }
        private void RaiseDataInvalid()
        {
            if (m_dataInvalidHandler != null)
            {
                m_dataInvalidHandler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 各类事件和进出方法
        private EventHandler<ViewDataEventArgs> m_newViewDataGeneratedHandler;
        /// <summary>
        /// 注册这个事件，用于在背景线程产生新的记忆体内数据时通知前台，以便按一定
        /// 策略将新产生的记忆体内数据转移到前台。
        /// </summary>
        public event EventHandler<ViewDataEventArgs> NewViewDataGenerated
        {
            add
            {
                EventHandler<ViewDataEventArgs> prev_value = this.m_newViewDataGeneratedHandler;
                while (true)
                {
                    EventHandler<ViewDataEventArgs> prev = prev_value;
                    EventHandler<ViewDataEventArgs> new_value = (EventHandler<ViewDataEventArgs>)Delegate.Combine(prev, value);
                    prev_value = Interlocked.CompareExchange(ref this.m_newViewDataGeneratedHandler, new_value, prev);
                    if (prev_value == prev)
                        return;
                }
            }
            remove
            {
                EventHandler<ViewDataEventArgs> prev_value = this.m_newViewDataGeneratedHandler;
                while (true)
                {
                    EventHandler<ViewDataEventArgs> prev = prev_value;
                    EventHandler<ViewDataEventArgs> new_value = (EventHandler<ViewDataEventArgs>)Delegate.Remove(prev, value);
                    prev_value = Interlocked.CompareExchange(ref this.m_newViewDataGeneratedHandler, new_value, prev);
                    if (prev_value == prev)
                        return;
                }
            }
        }
        private void RaiseNewViewDataGenerated(ViewDataEventArgs args)
        {
            if (m_newViewDataGeneratedHandler != null)
            {
                m_newViewDataGeneratedHandler(this, args);
            }
        }
        #endregion

        /// <summary>
        /// 创建一个访问数据的实例，其中viewProtocal用于执行太过实际的网络访问，
        /// 后者被存为类成员，它是从PhoneApplicationService中的配置文件UserConfig
        /// 上获得。
        /// </summary>
        /// <param name="viewProtocal"></param>
        public ViewDataAccessor(ViewProtocol viewProtocal, ViewFileCache fileCache)
        {
            // Registration below makes this instance one of the accessors the single background
            // run serves.
            this.ViewProtocal = viewProtocal;
            this.Cache = fileCache;
            lock (s_traceLocker)
            {
                // Copy-and-append builds a new array instead of growing the old one, so a
                // background loop already iterating the previous array keeps a consistent length.
                ViewDataAccessor[] arr = new ViewDataAccessor[s_traceInstances.Length + 1];
                Array.Copy(s_traceInstances, arr, s_traceInstances.Length);
                arr[arr.Length - 1] = this;
                s_traceInstances = arr;
                // Rebuilt to the same length so index i in both static arrays refers to the same
                // accessor; any orders held there are replaced by nulls.
                s_backgroundOrderBlockIds = new OrderList[arr.Length];
            }
        }
        /// <summary>
        /// 同步版调用，对于已知的文件，使用blockId索引名，用于前台类，获得所知道的数据，同样的，还有同步访问和异步访问区别，以便实现离线访问和服务器更新
        /// </summary>
        /// <param name="blockIds"></param>
        /// <returns></returns>
        public void SyncAsk(IList<BlockId> blockIds, out List<ViewData> existentList, out List<BlockId> inexistentList)
        {
            //我们将对每次这种有意义的访问增加时间戳自增
            ++CurrentTimeLine;
            // Splits the requested ids into ViewData already in the shared collection and ids with
            // no data yet.
            s_viewDataCollection.Intersection(blockIds, out existentList, out inexistentList);
            //将存在的ViewData的时间戳设置为现在这个出现的时间戳 - 11.19
            foreach (ViewData viewData in existentList)
            {
                // Refreshing TimeLine marks these entries as recently used, so
                // AsyncHappyBirthday's age test keeps them.
                Interlocked.Exchange(ref viewData.TimeLine, CurrentTimeLine);
            }
            // With missing ids, the order is replaced and the background woken; with none,
            // OrderList.Empty is posted so AsyncUpdateOrder clears this accessor's background
            // order.
            if (inexistentList.Count != 0)
            {
                SyncOrder(inexistentList);
                SyncCheckAlive();
            }
            else
            {
                SyncCancelOrder();
            }
        }
        /// <summary>
        /// 摘取最新的ViewData列表，这是线程安全的并附带不需要的副作用，切忌他用
        /// 这个方法由于某些功能和前台线程上的一部分工作合并，摸不透，就不修改了 - 11.21
        /// </summary>
        /// <returns></returns>
        public IList<ViewData> SyncTake()
        {
            List<ViewData> temp;
            // Checked first so that a pending order restarts the background even when the caller
            // is only collecting results.
            SyncCheckAlive();
            // Taking the list and leaving null hands ownership to the caller; the background's
            // next merge then starts a fresh list instead of appending to this one.
            temp = Interlocked.Exchange(ref this.m_preparedViewData, null);
            if (temp == null)
            {
                return s_emptyViewData;
            }
            return temp;
        }
        /// <summary>
        /// 将req列表之中与目前缓存重复的ViewData放在list之中返回
        /// </summary>
        /// <param name="blockIds"></param>
        /// <returns></returns>
        public IList<ViewData> SyncPop(IList<BlockId> blockIds)
        {
            // Only looks up the current collection; unlike SyncAsk it neither stamps TimeLine nor
            // posts an order.
            return s_viewDataCollection.Intersection(blockIds);
        }

        /// <summary>
        /// Returns true when there is nothing to start (async disabled, or Dead with no pending
        /// order) and false when the background is running or has just been restarted.
        /// </summary>
        private bool SyncCheckAlive()
        {
            //所有启动和唤醒工作都不会指派到这些不开启异步处理的对象上
            if (!AsyncProcessEnabled)
            {
                return true;
            }
            switch (m_blackgroundFlag)
            {
                case BlackgroundFlag.Alive:
                    return false;
                case BlackgroundFlag.Dead:
                    // Null here means the background already took the last order, and Empty means
                    // it was cancelled, so only a real pending order justifies a restart.
                    if (m_orderList != null && m_orderList != OrderList.Empty)
                    {
                        SyncResurge();
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                default:
                    throw new NotImplementedException();
            }
        }

        //同步工作，以及将ViewData转交前台的工作
        #region 同步工作
        private void SyncOrder(List<BlockId> blockIds)
        {
            // The latest call wins: an order not yet taken by AsyncUpdateOrder is overwritten, and
            // the OrderList keeps the passed list itself.
            Interlocked.Exchange(ref m_orderList, new OrderList(blockIds));
        }
        private void SyncCancelOrder()
        {
            Interlocked.Exchange(ref m_orderList, OrderList.Empty);
        }
        /// <summary>
        /// Marks Alive before doing anything else, so a second SyncCheckAlive from the foreground
        /// sees Alive and starts no second worker.
        /// </summary>
        private void SyncResurge()
        {
            m_blackgroundFlag = BlackgroundFlag.Alive;
            HitBackgroundRunningEvent();
            // With the data version invalid, DataInvalid is raised and no work is queued.
            if (!DataVersionAvailable)
            {
                RaiseDataInvalid();
                return;
            }
            // EndPeek gives at most the last two ids of the order; for a five-id order the first
            // pass handles ids at indices 3 and 4.
            BlockId[] targetOrder = m_orderList.EndPeek();
            //利用线程池处理储存和读取工作，这是线程安全的 - 2011.11.3
            ThreadPool.QueueUserWorkItem(new WaitCallback((object o) =>
            {
                // Runs on a thread-pool thread; the chain continues from here through the network
                // callbacks rather than through this delegate.
                AsyncBackgroundProcess(targetOrder);
            }));
        }
        /// <summary>
        /// 强制挂起异步操作
        /// </summary>
        public void SuspendAsyncProcess()
        {
            // Takes effect at the next checks of AsyncProcessEnabled; work already inside a pass
            // or a network request carries on.
            AsyncProcessEnabled = false;
        }
        /// <summary>
        /// 恢复异步操作 - 异步操作请将这一段作为 异步操作结束的时候恢复异步操作 的第一行，切忌在中间出现异步操作
        /// </summary>
        public void ResumeAsyncProcess()
        {
            AsyncProcessEnabled = true;
            // Re-enabling immediately restarts the background when it is Dead and an order is
            // pending.
            SyncCheckAlive();
        }
        #endregion

        /// <summary>
        /// 标记数据版本可用，后台线程进入停止状态
        /// </summary>
        public void AsyncSetDataAvailable()
        {
            // Called when a background chain ends with usable data; a later SyncResurge will then
            // queue work instead of raising DataInvalid.
            DataVersionAvailable = true;
            m_blackgroundFlag = BlackgroundFlag.Dead;
            HitBackgroundRunningEvent();
        }
        /// <summary>
        /// 标记数据版本失效，后台线程进入停止状态
        /// </summary>
        public void AsyncSetDataInvalid()
        {
            // After this, SyncResurge raises DataInvalid instead of starting any work.
            DataVersionAvailable = false;
            m_blackgroundFlag = BlackgroundFlag.Dead;
            HitBackgroundRunningEvent();
        }

        /// <summary>
        /// 异步版的后台处理，注意活动队列在这处理的过程之中永远只有一个对象能够独立读取或者操作
        /// </summary>
        private void AsyncBackgroundProcess(BlockId[] targetOrder)
        {
            // Each pass serves cache hits locally and ends either with an empty order, which stops
            // the background, or by breaking out to a network request for the ids the cache
            // lacked.
            while (true)
            {
                //不处理的时候，说实话，就不知道怎么办了 - 11.21
                if (targetOrder.Length == 0 || !AsyncProcessEnabled)
                {
                    m_blackgroundFlag = BlackgroundFlag.Dead;
                    HitBackgroundRunningEvent();
                    return;
                }
                // These lists are static and reused by every pass, so their contents are valid
                // only until the next pass clears them.
                s_blockIdTempList.Clear();
                s_viewDataTempList.Clear();
                //显式循环
                for (int i = 0; i < targetOrder.Length; i++)
                {
                    BlockId targetBlockId = targetOrder[i];
                    // A cache hit is parsed now; a miss is collected for the network request after
                    // the loop.
                    Stream viewStream = Cache.Find(targetBlockId);
                    if (viewStream != null)
                    {
                        ViewData newViewData = AsyncParseLocalStream(viewStream, targetBlockId);
                        s_viewDataTempList.Add(newViewData);
                    }
                    else
                    {
                        s_blockIdTempList.Add(targetBlockId);
                    }
                }
                // No hits at all: every id in this pass is missing, so go straight to the network
                // with them.
                if (s_viewDataTempList.Count == 0)
                {
                    //一无所获的搜索过程，转入盲信的过程 - 2011.11.19
                    break;
                }
                ///处理这些已经从缓存里取到的数据：第一件工作：将其套上时间戳；
                ///第二件工作：放进缓存；第三件工作，从投入目标列表中额外检出，
                ///投入到另一个收集数据的队列里，然后决议异步下载部分数据还是
                ///提交上一个循环的状态，或者干脆退出此工作。
                BlockId[] ret = AsyncNewViewDataProcess(s_viewDataTempList);
                // Any miss ends the loop after the hits are merged; for example with order {A,B}
                // where only A is cached, A is merged and B is requested.
                if (s_viewDataTempList.Count != targetOrder.Length)
                {
                    //考虑到绿色演变的部分，一切分离出来了的话，由于没办法重复使用
                    //有多少分离出多少吧 - 11.21
                    break;
                }
                // Only when every id was a cache hit does the loop go on with the next up-to-two
                // ids picked by AsyncNewViewDataProcess.
                targetOrder = ret;
            }
            // Both breaks happen with a non-empty order and at least one miss, so the request
            // branch is taken whenever the loop is left by break.
            if (s_blockIdTempList.Count != 0)
            {
                //成为异步的样子 - 11.21
                ViewProtocal.AsyncRequest(s_blockIdTempList.ToArray(), AsyncProcessNetResult);
            }
            else
            {
                throw new NotImplementedException("这里完全都不应该执行到");
            }
        }
        /// <summary>
        /// The state object is expected to be the requested BlockId array; a non-null exception
        /// sends those ids down the failure path.
        /// </summary>
        private void AsyncProcessNetResult(Stream viewStream, Exception webExcepton, object state)
        {
            if (webExcepton == null)
            {
                AsyncProcessFinish(viewStream, (BlockId[])state);
            }
            else
            {
                AsyncProcessFailure(webExcepton, (BlockId[])state);
            }
        }

        /// <summary>
        /// Parses the response, merges the results, then either handles the unanswered ids or
        /// continues the background chain, which reenters AsyncBackgroundProcess on the callback's
        /// thread.
        /// </summary>
        private void AsyncProcessFinish(Stream viewStream, BlockId[] blockIds)
        {
            ViewData[] arr;
            List<BlockId> leftOrder;
            AsyncParseNetStream(viewStream, blockIds, out arr, out leftOrder);

            // When leftOrder is non-null this next order is not used; AsyncProcessFailure computes
            // its own from the trimmed orders.
            BlockId[] newOrderToProcess = AsyncNewViewDataProcess(arr);
            //考虑到绿色过渡到的问题，leftOrder将不自动映射为OrderList来处理，懒得修改这些东西了，就算了吧 - 11.21
            if (leftOrder != null)
            {
                // Unanswered ids are sorted and deduplicated, then taken as a failed request's
                // (placeholders), so the background does not request them again.
                leftOrder.Sort();
                leftOrder.RemoveSame();
                //服了，递归
                AsyncProcessFailure(null, leftOrder.ToArray());
            }
            else
            {
                //服了，递归 - 2011.11.3
                AsyncBackgroundProcess(newOrderToProcess);
            }
        }
        /// <summary>
        /// Turns each failed id into a placeholder ViewData so it can be removed from every
        /// background order, then continues with whatever is still wanted.
        /// </summary>
        private void AsyncProcessFailure(Exception webException, BlockId[] blockIds)
        {
            //算了，让IViewNotify自己主动去Transform方法调用之际再采取一定的操作吧 - 2011.11.3
            //真心懒得创建新的枚举类型了
            ViewData[] arr = new ViewData[blockIds.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                // Placeholders are used only to trim orders; they are not added to the shared
                // collection or to any prepared list.
                arr[i] = ViewData.CreateVirtualViewData(blockIds[i]);
            }
            BlockId[] newOrderToProcess = AsyncVirtualViewDataProcess(arr);
            AsyncBackgroundProcess(newOrderToProcess);
        }

        private void AsyncParseNetStream(Stream viewStream, BlockId[] blockIds, out ViewData[] resultViewDatas, out List<BlockId> noResultBlockIds)
        {
            noResultBlockIds = null;
            try
            {
                // AsyncSaveFile is handed to the converter so raw block bytes can be written to
                // the file cache during conversion.
                resultViewDatas = s_teleViewConverter.Convert(viewStream, AsyncSaveFile);
                for (int i = 0; i < resultViewDatas.Length; ++i)
                {
                    // Each parsed item is announced as soon as the conversion returns, before any
                    // merge or timeline stamping.
                    m_viewDataEventArgs.NewViewData = resultViewDatas[i];
                    RaiseNewViewDataGenerated(m_viewDataEventArgs);
                }
            }
            catch
            {
                // Any conversion failure yields no results, which makes every requested id
                // unanswered below.
                resultViewDatas = new ViewData[0];
            }
            // When the count differs from the request, the second output of Intersection lists the
            // requested ids without data; for request {A,B,C} and results {A,C} it is {B}.
            if (resultViewDatas.Length != blockIds.Length)
            {
                //考虑到绿色演变的部分，一切分离出来了的话，由于没办法重复使用
                //有多少分离出多少吧 - 11.21
                List<ViewData> noResLst;
                ViewDataSortedCollection.Intersection(resultViewDatas, blockIds, out noResLst, out noResultBlockIds);
                noResLst.Sort();
                return;
            }
            // A full answer is stamped with the current timeline so the new entries start with age
            // zero.
            for (int i = 0; i < resultViewDatas.Length; i++)
            {
                ViewData viewData = resultViewDatas[i];
                viewData.TimeLine = CurrentTimeLine;
            }
        }
        /// <summary>
        /// Converts one cached block for a known id, stamps it as current and announces it.
        /// </summary>
        private ViewData AsyncParseLocalStream(Stream viewStream, BlockId blockId)
        {
            ViewData ret = s_teleViewConverter.Convert(viewStream, blockId);
            ret.TimeLine = CurrentTimeLine;
            m_viewDataEventArgs.NewViewData = ret;
            RaiseNewViewDataGenerated(m_viewDataEventArgs);
            return ret;
        }
        private BlockId[] AsyncNewViewDataProcess(IList<ViewData> newViewData)
        {
            //为了匹配显示速度，设置双缓冲机制
            if (newViewData.Count != 0)
            {
                // Double buffering: eviction and additions happen on a clone, and one assignment
                // of the volatile field publishes them, so readers see either the old collection
                // or the new one.
                ViewDataSortedCollection viewDataCollection = s_viewDataCollection.Clone();
                //执行了新加载ViewData之后将可能存在的多余ViewData进行垃圾回收 - 异步操作应包含在此 - 11.19
                AsyncHappyBirthday(viewDataCollection);
                for (int i = 0; i < newViewData.Count; i++)
                {
                    viewDataCollection.Add(newViewData[i]);
                }
                // The collection is replaced only when there was new data; with an empty list only
                // the orders below are updated.
                s_viewDataCollection = viewDataCollection;
            }
            // Pulls in orders posted since the last pass before matching, so a fresh request from
            // any accessor is served by this same merge.
            AsyncUpdateOrder();
            //获得新数据中与TempList有关的部分放到下个数据请求队列之中，以便前台在此
            //前如果/已经请求同样的数据，这些请求能够得以继续满足。
            BlockId[] tmpNextOrder = new BlockId[0];
            // For each accessor with a background order, data now in the collection is moved into
            // its prepared list and the rest of the order stays pending.
            for (int i = 0; i < s_backgroundOrderBlockIds.Length; i++)
            {
                OrderList order = s_backgroundOrderBlockIds[i];
                if (order != null)
                {
                    //从这下面取出来的ViewData就是4个字长的指针哦,聋人摸大象，不叫Clone，随你怎么操作都一样啦，就算collection被别人竞争到了都无所谓啦 - 2011.11.3
                    List<ViewData> intersectedData;
                    List<BlockId> gotLeft;
                    s_viewDataCollection.Intersection(order.List, out intersectedData, out gotLeft);
                    ViewDataAccessor accessor = s_traceInstances[i];
                    //一切过程都是线程安全的 - 2011.11.26
                    List<ViewData> originData = Interlocked.Exchange(ref accessor.m_preparedViewData, null);
                    // Null means SyncTake took the previous list (or none existed), so the
                    // intersection becomes the new list as it is.
                    if (originData == null)
                    {
                        originData = intersectedData;
                    }
                    else
                    {
                        // Appending to a list SyncTake has not taken yet, then sorting to keep the
                        // combined list ordered.
                        originData.AddRange(intersectedData);
                        originData.Sort();
                    }
                    //读取出结果
                    Interlocked.Exchange(ref accessor.m_preparedViewData, originData);
                    // A fully satisfied order is cleared; otherwise it is trimmed to the ids still
                    // missing.
                    if (gotLeft.Count == 0)
                    {
                        s_backgroundOrderBlockIds[i] = null;
                    }
                    else
                    {
                        order.List = gotLeft;
                        // The first accessor with ids left supplies the next target, so other
                        // accessors wait until it is satisfied; an empty return makes the
                        // background loop stop.
                        if (tmpNextOrder.Length == 0)
                        {
                            tmpNextOrder = order.EndPeek();
                        }
                    }
                }
            }
            return tmpNextOrder;
        }
        /// <summary>
        /// Same order bookkeeping as AsyncNewViewDataProcess but matching against placeholders
        /// only, so failed ids drop out of orders without anything being published.
        /// </summary>
        private BlockId[] AsyncVirtualViewDataProcess(IList<ViewData> newViewData)
        {
            AsyncUpdateOrder();
            //获得新数据中与TempList有关的部分放到下个数据请求队列之中，以便前台在此
            //前如果/已经请求同样的数据，这些请求能够得以继续满足。
            BlockId[] tmpNextOrder = new BlockId[0];
            for (int i = 0; i < s_backgroundOrderBlockIds.Length; i++)
            {
                OrderList order = s_backgroundOrderBlockIds[i];
                if (order != null)
                {
                    List<ViewData> intersectedData;
                    List<BlockId> gotLeft;
                    // Matches against the placeholder list rather than the shared collection.
                    ViewDataSortedCollection.Intersection(newViewData, order.List, out intersectedData, out gotLeft);
                    if (gotLeft.Count == 0)
                    {
                        s_backgroundOrderBlockIds[i] = null;
                    }
                    else
                    {
                        order.List = gotLeft;
                        if (tmpNextOrder.Length == 0)
                        {
                            tmpNextOrder = order.EndPeek();
                        }
                    }
                }
            }
            return tmpNextOrder;
        }
        private void AsyncSaveFile(BlockId blockId, byte[] bytes, int start, int length)
        {
            // Writes a converted block's raw bytes into the file cache under its id.
            Cache.Write(blockId, bytes, start, length);
        }
        /// <summary>
        /// Moves each accessor's pending order into the background array; taking it leaves null,
        /// which tells SyncCheckAlive that nothing is pending.
        /// </summary>
        private void AsyncUpdateOrder()
        {
            for (int i = 0; i < s_backgroundOrderBlockIds.Length; i++)
            {
                ViewDataAccessor accessor = s_traceInstances[i];
                // Null means no new order since the last update, so the existing background order
                // for that accessor is kept.
                OrderList order = Interlocked.Exchange(ref accessor.m_orderList, null);
                if (order != null)
                {
                    //在下面的设置上，将允许前台线程进行多次同步而无须等待后台线程的处理
                    //因为至少设置对象不会实际的执行同步工作
                    if (order == OrderList.Empty)
                    {
                        // Empty is a cancel: the accessor found all its data in SyncAsk, so its
                        // background order is dropped.
                        s_backgroundOrderBlockIds[i] = null;
                    }
                    else
                    {
                        s_backgroundOrderBlockIds[i] = order;
                    }
                }
            }
        }
        /// <summary>
        /// 执行GC工作并出现盲跳动作以清除尽量多的内存 - 2011.11.19 此方法不推荐同步执行
        /// </summary>
        /// <param name="viewDataCollection"></param>
        private void AsyncHappyBirthday(ViewDataSortedCollection viewDataCollection)
        {
            //如果数量没有超过最大限制的时候，完全不需要GC工作的启动
            if (viewDataCollection.Count > MAX_BUFFER_SIZE)
            {
                //设置数组中用于盲跳的个数 - 11.19
                m_birthdayIndex = 0;
                //查找盲跳项，查找标准：如果ViewData的产生时间距离现在时间超过了数个时间
                //戳 - 11.19
                for (int i = 0; i < viewDataCollection.Count; i++)
                {
                    ViewData viewData = viewDataCollection[i];
                    // Scans in index order and stops after BIRTHDAY_COUNT matches; with
                    // CurrentTimeLine 100, an entry stamped 40 has age 60 and qualifies, one
                    // stamped 60 has age 40 and stays.
                    if (CurrentTimeLine - viewData.TimeLine > BIRTH_AGE)
                    {
                        //将满足条件的整体下标记入盲跳列表之中 - 11.19
                        m_birthdayIndexArray[m_birthdayIndex++] = i;
                        //只要在盲跳列表中找到足够的盲跳数总数就停手 - 11.19
                        if (m_birthdayIndex >= m_birthdayIndexArray.Length)
                        {
                            break;
                        }
                    }
                }
                //需要和显示线程进行同步方可使用的GC策略 - 11.21
                //资源已经被证实无用的时候，就尝试进行GC操作 - 11.19
                for (int i = m_birthdayIndex - 1; i >= 0; --i)
                {
                    // Indices are taken from last to first so that removing a higher index leaves
                    // the lower recorded indices valid; for matches 3 and 10, index 10 is removed
                    // first.
                    int vdIdx = m_birthdayIndexArray[i];
                    ViewData birthdayViewData = viewDataCollection[vdIdx];
                    //如果正在被使用就不进行释放资源的操作，而是增加释放资源的动作，
                    //直到正在使用的动作退出之际，才会回收资源
                    if (!birthdayViewData.Using)
                    {
                        // Entries in use are only flagged through NeededDispose instead of being
                        // disposed; both kinds leave the collection.
                        birthdayViewData.Dispose();
                    }
                    else
                    {
                        birthdayViewData.NeededDispose = true;
                    }
                    // At most BIRTHDAY_COUNT entries go per call, so the collection can stay above
                    // MAX_BUFFER_SIZE after it.
                    viewDataCollection.RemoveAt(vdIdx);
                }
            }
        }

        /// <summary>
        /// 用于显示输出调试信息
        /// </summary>
        /// <param name="text"></param>
        [System.Diagnostics.Conditional("NET_DEBUG")]
        private void DebugNetDisplay(string text)
        {
        }

        /// <summary>
        /// 用于显示输出调试信息
        /// format：为一个完整的C#格式化字符串
        /// </summary>
        [System.Diagnostics.Conditional("NET_DEBUG")]
        private void DebugNetDisplay(string format, params object[] args)
        {
        }

        /// <summary>
        /// 用于显示输出调试信息
        /// </summary>
        /// <param name="text"></param>
        [System.Diagnostics.Conditional("BIRTHDAY_DEBUG")]
        private void DebugBirthdayDisplay(string text)
        {
        }

        /// <summary>
        /// 用于显示输出调试信息
        /// format：为一个完整的C#格式化字符串
        /// </summary>
        [System.Diagnostics.Conditional("BIRTHDAY_DEBUG")]
        private void DebugBirthdayDisplay(string format, params object[] args)
        {
        }
        //用以存储备用任务块的ID的列表
        private static List<BlockId> s_blockIdTempList = new List<BlockId>();
        /// <summary>
        /// Holds the ViewData parsed from cache hits in the current pass; s_blockIdTempList holds
        /// that pass's misses.
        /// </summary>
        private static List<ViewData> s_viewDataTempList = new List<ViewData>();
        /// <summary>
        /// Dead is the zero value, so the static flag starts as Dead before any accessor runs.
        /// </summary>
        private enum BlackgroundFlag
        {
            Dead,
            Alive
        }
        /// <summary>
        /// A list of block ids passed between foreground and background; Empty is a sentinel
        /// compared by reference and means cancel, distinct from null, which means no new order.
        /// </summary>
        private class OrderList
        {
            static readonly BlockId[] s_EmptyBlockIdArray = new BlockId[0];
            /// <summary>
            /// Shared instance compared by reference in SyncCheckAlive and AsyncUpdateOrder; its
            /// list has to stay empty for IsEmpty to hold.
            /// </summary>
            public static readonly OrderList Empty = new OrderList() { List = new List<BlockId>(0) };
            public List<BlockId> List;
            public bool IsEmpty { get { return this.List.Count == 0; } }
            public int Count { get { return this.List.Count; } }
            private OrderList()
            {
            }
            public OrderList(List<BlockId> blockIds)
            {
                List = blockIds;
            }
            /// <summary>
            /// Keeps the list sorted and skips ids already present; it relies on List being sorted
            /// already for BinarySearch.
            /// </summary>
            public void AddRange(IList<BlockId> newBlockIds)
            {
                foreach (BlockId newId in newBlockIds)
                {
                    int idx = List.BinarySearch(newId);
                    if (idx < 0)
                    {
                        // A negative BinarySearch result is the bitwise complement of the
                        // insertion point; with {2,5} and new id 3 it returns -2, giving index 1
                        // and {2,3,5}.
                        idx = (-idx) - 1;
                        List.Insert(idx, newId);
                    }
                }
            }
            //取出最后两个一样的列表，但是不弹出，也不影响整个OrderList的完整性，可以视为事实上的只读
            public BlockId[] EndPeek()
            {
                // Returns copies of at most the last two ids without removing them; an empty list
                // yields the shared empty array.
                int count = List.Count;
                switch (count)
                {
                    case 0:
                        return s_EmptyBlockIdArray;
                    case 1:
                        return new BlockId[] { List[0] };
                    default:
                        //强制把下表紧缩在缩小范围内
                        --count;
                        // After the decrement, count is the last index; with five ids it returns
                        // the elements at indices 3 and 4.
                        return new BlockId[] { List[count - 1], List[count] };
                }
            }
        }
    }
}
