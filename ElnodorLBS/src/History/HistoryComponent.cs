/*
 * Keeps a list of saved history places loaded from a local LINQ to SQL database, draws an icon for
 * each place that is currently on screen, and shows a bubble for one selected place. The
 * constructor builds a bubble selector and a drawer, and both hold the same in-screen list. The
 * drawer rebuilds that list during a draw whenever its flag is set, and the selector's hit test
 * searches only that list. Add and Delete change the observable collection and the database
 * together. Collection changes and Name changes are passed on to the selector, so an open bubble
 * updates its text or closes, and taps on the bubble or its buttons are raised again as events
 * that carry the selector's current item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;


using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Linq;

using System.Collections.Specialized;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.LBS.View;
using System.Linq;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.History
{
    public class HistoryComponent : IBubblable, IDrawable
    {
        /// <summary>
        /// Chooses and shows the bubble; its current item is the one every Hitted event reports.
        /// </summary>
        private _AbstractBubblator m_bubblator;

        /// <summary>
        /// Draws the icons and owns the flag that forces the in-screen list to be rebuilt.
        /// </summary>
        private _AbstractDrawer m_drawer;

        private Map m_map;
        /// <summary>
        /// Stays open for the life of the component; Add, Delete and Modify all submit through it,
        /// so LoadList must have run first, which the constructor ensures.
        /// </summary>
        private HistoryDataContext m_dataContext;
        /// <summary>
        /// Sorted once at load with HistoryItem's own ordering; later additions go to index 0.
        /// </summary>
        private ObservableCollection<HistoryItem> m_lstItems;
        private bool m_isLoaded = false;

        private TextBlockTextGenerator TextGenerator { get; set; }
        public IBubbleButtonStyle BubbleButtonStyle
        {
            get
            {
                return m_bubblator.BubbleButtonStyle;
            }

            set
            {
                m_bubblator.BubbleButtonStyle = value;
            }
        }

        /// <summary>
        /// Exposes the private nested selector through its base type.
        /// </summary>
        public AbstractBubbleSelector GetBubblator()
        {
            return m_bubblator;
        }

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        /// <summary>
        /// The same list instance is handed to both nested objects. The drawer refills it and the
        /// selector reads it, so a tap can only find items that were on screen at the last rebuild.
        /// </summary>
        private List<HistoryItem> m_inScreenItems = new List<HistoryItem>();

        /// <summary>
        /// Order matters: m_map and TextGenerator must be set before the nested objects are
        /// created, because their constructors read host.m_map and host.TextGenerator.
        /// </summary>
        public HistoryComponent(Map map, TextBlockTextGenerator textGenerator)
        {
            m_map = map;
            TextGenerator = textGenerator;
            m_bubblator = new _AbstractBubblator(this);
            m_drawer = new _AbstractDrawer(this);

            m_bubblator.BubbleHitted += new EventHandler(m_bubblator_BubbleHitted);
            m_bubblator.BubbleLeftButtonHitted += new EventHandler(m_bubblator_BubbleLeftButtonHitted);
            m_bubblator.BubbleRightButtonHitted += new EventHandler(m_bubblator_BubbleRightButtonHitted);

            // In a new instance the list is still null here, so every construction loads the
            // database.
            if (m_lstItems == null)
            {
                LoadList();
            }
        }

        /// <summary>
        /// In each event args, HistoryItem is the selector's current item at the moment of the tap,
        /// and it can be null.
        /// </summary>
        public event EventHandler<HistoryHittedEventArgs> HistoryHitted;
        public event EventHandler<HistoryHittedEventArgs> HistoryLeftButtonHitted;
        public event EventHandler<HistoryHittedEventArgs> HistoryRightButtonHitted;

        public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed;
        /// <summary>
        /// Called by the selector's SetSomeHistorys to ask listeners to fit the map to a box.
        /// </summary>
        private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
        {
            if (LocatedAndZoomed != null)
            {
                LocatedAndZoomed(this, e);
            }
        }

        private void m_bubblator_BubbleRightButtonHitted(object sender, EventArgs e)
        {
            HistoryHittedEventArgs ev = new HistoryHittedEventArgs();
            ev.HistoryItem = m_bubblator.CurrentFavoriteItem;

            if (HistoryRightButtonHitted != null)
            {
                HistoryRightButtonHitted(this, ev);
            }
        }

        private void m_bubblator_BubbleLeftButtonHitted(object sender, EventArgs e)
        {
            HistoryHittedEventArgs ev = new HistoryHittedEventArgs();
            ev.HistoryItem = m_bubblator.CurrentFavoriteItem;

            if (HistoryLeftButtonHitted != null)
            {
                HistoryLeftButtonHitted(this, ev);
            }
        }


        private void m_bubblator_BubbleHitted(object sender, EventArgs e)
        {
            HistoryHittedEventArgs ev = new HistoryHittedEventArgs();
            ev.HistoryItem = m_bubblator.CurrentFavoriteItem;

            if (HistoryHitted != null)
            {
                HistoryHitted(this, ev);
            }
        }

        /// <summary>
        /// Only Name changes matter, because they refresh the text of an open bubble for that item;
        /// other properties are ignored.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    m_bubblator.HistoryContentChanged(sender as HistoryItem);
                    break;
            }
        }

        /// <summary>
        /// Every action marks the in-screen list stale, but only Add and Remove change
        /// subscriptions or notify the selector.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            m_drawer.InScreenItemChanged = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (HistoryItem item in e.NewItems)
                    {
                        item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (HistoryItem item in e.OldItems)
                    {
                        // A new delegate instance still unsubscribes, because delegates compare
                        // equal by target and method.
                        item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
                        // Closes the bubble if it is showing this item.
                        m_bubblator.HistoryDeleted(item);
                    }
                    break;
            }
        }


        /// <summary>
        /// Reads every row into memory once, sorts them and wraps them in the observable
        /// collection; m_isLoaded makes later calls return at once.
        /// </summary>
        private void LoadList()
        {
            if (m_isLoaded) return;

            m_dataContext = new HistoryDataContext(HistoryDataContext.s_connectString);

            // A missing database is created, and then the context is replaced with a fresh one
            // before the query runs.
            if (!m_dataContext.DatabaseExists())
            {
                m_dataContext.CreateDatabase();
                m_dataContext.Dispose();
                m_dataContext = new HistoryDataContext(HistoryDataContext.s_connectString);
            }

            Table<HistoryItem> query = m_dataContext.HistoryItems;
            var result = from item in query select item;

            List<HistoryItem> lstTemp = new List<HistoryItem>(result);
            // List.Sort without a comparer needs HistoryItem to be comparable; otherwise it
            // throws.
            lstTemp.Sort();

            m_lstItems = new ObservableCollection<HistoryItem>(lstTemp);
            // The handler is attached after the collection is filled, so the loaded items raise no
            // Add; they are subscribed in the loop below instead.
            m_lstItems.CollectionChanged +=new NotifyCollectionChangedEventHandler(OnCollectionChanged);

            foreach (var item in m_lstItems)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
            }

            m_isLoaded = true;
        }

        /// <summary>
        /// Loads on first use, although after construction it is never null.
        /// </summary>
        public ObservableCollection<HistoryItem> HistoryItems
        {
            get
            {
                if (m_lstItems == null)
                {
                    LoadList();
                }
                return m_lstItems;
            }
        }

        /// <summary>
        /// Both start false, and the selector is enabled only while both are true. For example,
        /// Enabled true with HitEnabled false draws the icons but ignores taps.
        /// </summary>
        private bool m_enabled = false;
        private bool m_hitEnabled = false;
        /// <summary>
        /// The getter reads the drawer's flag, while the setter compares against m_enabled; the two
        /// match because only this setter changes the drawer's flag.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_drawer.Enabled;
            }
            set
            {
                if (m_enabled != value)
                {
                    m_drawer.Enabled = value;
                    // The list is not refreshed while the component is disabled, so it is rebuilt
                    // on the next draw.
                    m_drawer.InScreenItemChanged = true;
                    m_enabled = value;
                    m_bubblator.Enabled = (value && m_hitEnabled);
                }
            }
        }
        /// <summary>
        /// Set only; the selector's state is recomputed only when the value actually changes.
        /// </summary>
        public bool HitEnabled
        {
            set
            {
                if (m_hitEnabled != value)
                {
                    m_hitEnabled = value;
                    m_bubblator.Enabled = (value && m_enabled);
                }
            }
        }

        public Mode BubbleMode
        {
            get
            {
                return m_bubblator.Mode;
            }
            set
            {
                m_bubblator.Mode = value;
            }
        }

        /// <summary>
        /// In Onlyone, both hit tests return true for any position without searching; in Anyone,
        /// the nearest item is looked for.
        /// </summary>
        public enum Mode
        {
            Anyone,
            Onlyone,
        }

        /// <summary>
        /// Removing from the collection first fires OnCollectionChanged, which unsubscribes the
        /// item and may close its bubble. If the item is not in the collection, Remove returns
        /// false and the database delete still runs.
        /// </summary>
        public void Delete(HistoryItem item)
        {
            HistoryItems.Remove(item);

            m_dataContext.HistoryItems.DeleteOnSubmit(item);
            m_dataContext.SubmitChanges();

            m_drawer.InScreenItemChanged = true;
        }

        /// <summary>
        /// Places are matched by exact coordinates against the database table, not against the
        /// in-memory list. Example: a row at (1000, 2000) sits at index 3, and a new item at (1000,
        /// 2000) is added. The old row is deleted and submitted, then the new item is inserted at
        /// index 0 and submitted, so the count is unchanged and the place moves to the front.
        /// </summary>
        public void Add(HistoryItem item)
        {
            HistoryItem oldItem = null;
            foreach (HistoryItem hisItem in m_dataContext.HistoryItems)
            {
                if (hisItem.Longitude == item.Longitude && hisItem.Latitude == item.Latitude)
                {
                    oldItem = hisItem;
                    break;
                }
            }
            if (oldItem != null)
            {
                Delete(oldItem);
            }

            // Inserting fires Add, which subscribes the new item to Name changes.
            HistoryItems.Insert(0,item);

            m_dataContext.HistoryItems.InsertOnSubmit(item);
            m_dataContext.SubmitChanges();

            m_drawer.InScreenItemChanged = true;
        }

        /// <summary>
        /// Persists edits made to items the context already tracks, such as a changed Name; the
        /// collection is not touched.
        /// </summary>
        public void Modify()
        {
            m_dataContext.SubmitChanges();
        }

        /// <summary>
        /// Centres the map on the item before its bubble pops up.
        /// </summary>
        public void SetOnlyHistory(HistoryItem favoriteItem)
        {
            m_bubblator.SetOnlyHistory(favoriteItem);
        }

        /// <summary>
        /// Results only in a LocatedAndZoomed event that carries the items' bounding box; an empty
        /// list raises nothing.
        /// </summary>
        public void ShowAll()
        {
            m_bubblator.SetSomeHistorys(HistoryItems);
        }

        /// <summary>
        /// Switches to Anyone, so taps elsewhere are searched again.
        /// </summary>
        public void PopupBubble(HistoryItem item)
        {
            BubbleMode = Mode.Anyone;
            m_bubblator.Popup(item);
        }

        /// <summary>
        /// Both step through collection order and wrap around; they are explained in the nested
        /// selector.
        /// </summary>
        public void GoBackward()
        {
            m_bubblator.GoBackward();
        }

        public void GoForward()
        {
            m_bubblator.GoForward();
        }

        private class _AbstractBubblator : IconBubblatorBase
        {

            private HistoryComponent m_host;
            private HistoryItem m_item = null;
            private Map m_map;
            /// <summary>
            /// A third larger than the base distance, truncated. For example, 30 gives 30 + 9.99 =
            /// 39.99, which becomes 39 pixels.
            /// </summary>
            private int m_hitDistance;
            private List<HistoryItem> m_inScreenItems;
            public Mode Mode { get; set; }

            public _AbstractBubblator(HistoryComponent host)
                : base(host.TextGenerator)
            {
                m_host = host;
                m_map = m_host.m_map;
                Screen = host.m_map.Screen;
                m_inScreenItems = host.m_inScreenItems;

                m_hitDistance = (int)(HitScreenDistance + HitScreenDistance * 0.333);
            }

            public HistoryItem CurrentFavoriteItem
            {
                get
                {
                    return m_item;
                }
            }

            /// <summary>
            /// Replaced on every Prepare, so it always belongs to the most recently prepared item.
            /// </summary>
            private _Bubble CurrentBubble = null;

            /// <summary>
            /// Acts only when the changed item has the same Id as the current one and a bubble
            /// exists; the sender instance then becomes the current item.
            /// </summary>
            public void HistoryContentChanged(HistoryItem item)
            {
                if (m_item != null && m_item.Id == item.Id && PopupBubble != null)
                {
                    m_item = item;
                    CurrentBubble.HistoryContentChanged(item);
                }
            }

            /// <summary>
            /// The current item is cleared only when the bubble was showing or about to show and
            /// has been broken; otherwise m_item still refers to the deleted item.
            /// </summary>
            public void HistoryDeleted(HistoryItem item)
            {
                if (m_item != null && m_item.Id == item.Id && PopupBubble != null)
                {
                    if (CurrentBubble.HistoryDeleted())
                    {
                        m_item = null;
                    }
                }
            }

            /// <summary>
            /// In Onlyone mode this returns true and leaves m_item unchanged. Otherwise the tap
            /// point and a square of ±m_hitDistance pixels around it are converted to geo
            /// coordinates, and the nearest on-screen item inside that box is prepared.
            /// </summary>
            public override bool HitSelect(Vector2 position)
            {
                if (!Enabled)
                {
                    return false;
                }

                if (Mode == Mode.Onlyone)
                {
                    return true;
                }

                double x, y;

                Screen.ConvertScreen2DToGeoCoordinate(position.X, position.Y, out x, out y);
                double x1, y1, x2, y2;
                Screen.ConvertScreen2DToGeoCoordinate(position.X - m_hitDistance, position.Y - m_hitDistance, out x1, out y1);
                Screen.ConvertScreen2DToGeoCoordinate(position.X + m_hitDistance, position.Y + m_hitDistance, out x2, out y2);

                // Min and max are taken over both corners, so the box is correct whichever way the
                // screen and geo axes run; for example, if y1 > y2 after conversion, minY takes
                // y2.
                double minX = double.MaxValue, minY = double.MaxValue, maxX = Double.MinValue, maxY = double.MinValue;

                if (x1 < minX)
                    minX = x1;
                if (x1 > maxX)
                    maxX = x1;
                if (y1 < minY)
                    minY = y1;
                if (y1 > maxY)
                    maxY = y1;

                if (x2 < minX)
                    minX = x2;
                if (x2 > maxX)
                    maxX = x2;
                if (y2 < minY)
                    minY = y2;
                if (y2 > maxY)
                    maxY = y2;

                // XNA Rectangle.Contains includes the left and top edges but excludes the right
                // and bottom, and the bounds are truncated to int.
                Rectangle range = new Rectangle((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));

                Point clickPoint = new Point((int)x, (int)y);
                long distance = long.MaxValue;
                bool exists = false;
                // Cleared before the search, so a tap that hits nothing also drops the selection.
                m_item = null;
                foreach (HistoryItem item in m_inScreenItems)
                {
                    Point point = new Point(item.Longitude, item.Latitude);
                    if (range.Contains(point))
                    {
                        // The differences are computed as int and widened, so the squares are
                        // summed in long.
                        long x3 = clickPoint.X - item.Longitude;
                        long y3 = clickPoint.Y - item.Latitude;
                        long d = x3 * x3 + y3 * y3;
                        // The comparison is strict, so when two items are equally near, the one
                        // earlier in the list wins.
                        if (d < distance)
                        {
                            m_item = item;
                            distance = d;
                            exists = true;
                        }
                    }
                }

                if (exists)
                {
                    Prepare(m_item);
                    return true;
                }

                return false;
            }

            #region popup and other

            /// <summary>
            /// Prepare must come before the base Popup, which shows whatever was prepared last.
            /// </summary>
            public void Popup(HistoryItem item)
            {
                Prepare(item);
                Popup();
            }

            /// <summary>
            /// Loads the item's position, name and icon into the base class, then hands a fresh
            /// bubble to the base Prepare.
            /// </summary>
            private void Prepare(HistoryItem item)
            {
                m_item = item;
                Longitude = (int)m_item.Longitude;
                Latitude = (int)m_item.Latitude;

                TextContent = m_item.Name;
                IconTexture = POITextureTable.DayTextureTable[(ushort)POITextureTable.HistoryNumber];
                CurrentBubble = new _Bubble(this);
                base.Prepare(CurrentBubble);
            }

            public void SetOnlyHistory(HistoryItem historyItem)
            {
                m_map.Locate((double)historyItem.Longitude, (double)historyItem.Latitude);
                Popup(historyItem);
            }

            /// <summary>
            /// Raises the bounding box of all items. Example: items at (10,50) and (30,20) give
            /// minX 10, minY 20, maxX 30, maxY 50. A null or empty list raises nothing.
            /// </summary>
            public void SetSomeHistorys(IList<HistoryItem> historys)
            {
                if (historys == null)
                {
                    return;
                }
                if (historys.Count == 0)
                {
                    return;
                }

                HistoryItem item = historys[0];
                int minX = item.Longitude;
                int maxX = minX;
                int maxY = item.Latitude;
                int minY = maxY;

                for (int i = 1; i < historys.Count; i++)
                {
                    HistoryItem iterItem = historys[i];
                    if (minX > iterItem.Longitude)
                    {
                        minX = iterItem.Longitude;
                    }
                    if (maxX < iterItem.Longitude)
                    {
                        maxX = iterItem.Longitude;
                    }
                    if (maxY < iterItem.Latitude)
                    {
                        maxY = iterItem.Latitude;
                    }
                    if (minY > iterItem.Latitude)
                    {
                        minY = iterItem.Latitude;
                    }
                }
                m_host.RaiseLocateAndZoom(new LocateAndZoomEventArgs(minX, minY, maxX, maxY, true));
            }

            /// <summary>
            /// Moves to the next higher index and wraps around. With 4 items, index 3 goes to 0. If
            /// the current item is no longer in the list, IndexOf returns -1, so the result is
            /// index 0. With a single item and a current selection, nothing happens.
            /// </summary>
            public void GoBackward()
            {
                if (m_item != null)
                {
                    int n = m_host.HistoryItems.IndexOf(m_item);
                    if (m_host.HistoryItems.Count > 1)
                    {
                        n = (n + 1) % m_host.HistoryItems.Count;
                        Popup(m_host.HistoryItems[n]);
                    }
                }
                else
                {
                    // With no selection, both directions start at index 0.
                    if (m_host.HistoryItems.Count != 0)
                    {
                        Popup(m_host.HistoryItems[0]);
                    }
                }
            }

            /// <summary>
            /// Moves to the next lower index and wraps around. With 4 items, index 0 goes to 3. If
            /// the current item is missing, -1 gives (-2 + 4) % 4 = 2, which is count - 2.
            /// </summary>
            public void GoForward()
            {
                if (m_item != null)
                {
                    int n = m_host.HistoryItems.IndexOf(m_item);
                    int count = m_host.HistoryItems.Count;
                    if (count > 1)
                    {
                        n = (n - 1 + count) % count;
                        Popup(m_host.HistoryItems[n]);
                    }
                }
                else
                {
                    if (m_host.HistoryItems.Count != 0)
                    {
                        Popup(m_host.HistoryItems[0]);
                    }
                }
            }

            #endregion

            private class _Bubble : IconButton
            {
                private _AbstractBubblator m_host;

                public _Bubble(_AbstractBubblator bubblator)
                    : base(bubblator)
                {
                    m_host = bubblator;
                }

                protected override Vector2 GeneratePosition()
                {
                    Vector2 temp = base.GeneratePosition();
                    // Shifts the bubble 19 pixels up from the base position.
                    Vector2 offset = new Vector2(0f, -19f);
                    return temp + offset;
                }

                /// <summary>
                /// In Onlyone mode any tap counts as a hit on the bubble.
                /// </summary>
                public override bool HitSelect(Vector2 position)
                {
                    switch (m_host.Mode)
                    {
                        case Mode.Onlyone:
                            return true;
                        default:
                            return base.HitSelect(position);
                    }
                }

                /// <summary>
                /// The text is set now, but the size, position and ranges are recomputed later by
                /// the async action, using the item's screen position at that time, which then asks
                /// for a redraw.
                /// </summary>
                public void HistoryContentChanged(HistoryItem item)
                {
                    TextContent = item.Name;
                    HasAsyncText = true;
                    TextGenerateAction = delegate
                    {
                        Vector2 size = GenerateWidthAndHeight();

                        Vector2 contentCenterScreenPosition = new Vector2();
                        Screen.ConvertGeoCoordinateToScreen2DXY(Longitude, Latitude, out contentCenterScreenPosition.X, out contentCenterScreenPosition.Y);

                        OriginPosition = contentCenterScreenPosition;
                        ButtonBubbleShape.CalcNormalRange(contentCenterScreenPosition, size, ref ContentRange, ref BubbleRange);

                        NeedRedrawFlag = true;
                    };
                }

                /// <summary>
                /// Breaks the bubble only while it is showing or about to show, and returns true so
                /// the selector drops its item.
                /// </summary>
                public bool HistoryDeleted()
                {
                    switch (BubbleStatus)
                    {
                        case BubbleStatus.GoingShow:
                        case BubbleStatus.Shown:
                            Break();
                            return true;
                        default:
                            return false;
                    }
                }
            }
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            private HistoryComponent m_host;
            private Map m_map;
            private Screen m_screen;
            private List<HistoryItem> m_inScreenItems;

            private Texture2D Texture { get; set; }
            /// <summary>
            /// Set by collection changes, enabling, Add, Delete and map events; cleared only in
            /// OnDraw after a rebuild.
            /// </summary>
            public bool InScreenItemChanged { get; set; }

            public bool Enabled { get; set; }

            public _AbstractDrawer(HistoryComponent host)
            {
                m_host = host;
                m_map = host.m_map;
                m_screen = m_map.Screen;
                // Starts true so the first draw builds the list.
                InScreenItemChanged = true;
                m_inScreenItems = host.m_inScreenItems;

                // Rotating or moving the map makes the on-screen subset stale.
                m_map.Orientated += delegate(object o, EventArgs e)
                {
                    InScreenItemChanged = true;
                };

                m_map.ViewChanged += delegate(object o, EventArgs e)
                {
                    InScreenItemChanged = true;
                };
            }

            private int m_textureXoffset;
            private int m_textureYoffset;
            public override void OnLoadContent(EventArgs e)
            {
                Texture = base.Content.Load<Texture2D>("History/History");
                // Half the texture size, subtracted in OnDraw so that each icon is centred on its
                // point.
                m_textureXoffset = Texture.Width / 2;
                m_textureYoffset = Texture.Height / 2;
                base.OnLoadContent(e);
            }

            /// <summary>
            /// While disabled, this returns before rebuilding, so a pending rebuild flag stays set
            /// until the drawer is enabled again.
            /// </summary>
            public override void OnDraw(GameTimerEventArgs e)
            {
                if (!Enabled)
                {
                    return;
                }
                if (InScreenItemChanged)
                {
                    m_inScreenItems.Clear();
                    foreach (HistoryItem item in m_host.HistoryItems)
                    {
                        if (m_screen.JudgeGeoCoordinateWithinRange(item.Longitude, item.Latitude))
                        {
                            m_inScreenItems.Add(item);
                        }
                    }
                    InScreenItemChanged = false;
                }
                foreach (HistoryItem item in m_inScreenItems)
                {
                    Vector2 contentCenterScreenPosition = new Vector2();
                    m_screen.ConvertGeoCoordinateToScreen2DXY(item.Longitude, item.Latitude, out contentCenterScreenPosition.X, out contentCenterScreenPosition.Y);

                    contentCenterScreenPosition.X = contentCenterScreenPosition.X - m_textureXoffset;
                    contentCenterScreenPosition.Y = contentCenterScreenPosition.Y - m_textureYoffset;

                    base.SpriteBatch.Draw(Texture, contentCenterScreenPosition, Color.White);
                }
            }

            /// <summary>
            /// Asks for a redraw only while the in-screen list is stale; once OnDraw has rebuilt
            /// it, this returns false.
            /// </summary>
            protected override bool NeedRedraw()
            {
                return InScreenItemChanged;
            }
        }
    }
}
