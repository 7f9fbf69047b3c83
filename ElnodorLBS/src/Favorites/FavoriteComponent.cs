/*
 * Keeps the user's saved favorite places in a local LINQ to SQL database, mirrors them in an
 * observable collection, draws an icon for each one visible on the map and pops a text bubble for
 * the one the user taps. Load, which the FavoriteItems getter runs lazily, opens or creates the
 * database and fills the collection; Add, Delete and Modify write through to it. A nested drawer
 * and a nested bubblator share one list of on-screen favorites. The drawer refills that list
 * whenever a dirty flag is set by collection, map view or enabled changes, and the bubblator
 * searches it on each hit test. Bubble hits are re-raised as component events that carry the
 * selected favorite.
 */
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.WindowsPhone.Text;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Elnodor.LBS.View;
using Elnodor.LBS.DataBaseUpDater;

namespace Elnodor.LBS.Favorites
{
    public class FavoriteComponent : IBubblable, IDrawable
    {
        /// <summary>
        /// Map whose Screen both nested helpers use for coordinate conversion, and whose Locate is
        /// used to center on a favorite.
        /// </summary>
        private Map m_map;
        /// <summary>
        /// Created in Load. Add and Delete reach it only after reading FavoriteItems, which loads
        /// first; Modify uses it directly.
        /// </summary>
        private FavoriteDataContext m_dataContext;
        ObservableCollection<FavoriteItem> m_items;

        /// <summary>
        /// Set at the end of Load, so a second Load call returns at once.
        /// </summary>
        bool m_isLoaded;
        /// <summary>
        /// Together with m_hitEnabled this decides whether the bubblator accepts hits: it is
        /// enabled only while both are true.
        /// </summary>
        bool m_enabled;
        bool m_hitEnabled;

        public ObservableCollection<FavoriteItem> FavoriteItems
        {
            // The first read triggers Load, so any caller touching the collection gets it filled
            // from the database.
            get
            {
                if (m_items == null)
                {
                    this.Load();
                }
                return m_items;
            }

        }

        /// <summary>
        /// Reads the drawer's flag but compares against m_enabled; the setter writes both. Setting
        /// it marks the on-screen list dirty so it is rebuilt on the next draw.
        /// </summary>
        public bool Enabled
        {
            get { return m_drawer.Enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_drawer.Enabled = value;
                    m_drawer.InScreenItemChanged = true;
                    m_enabled = value;
                    m_bubblator.Enabled = (value && m_hitEnabled);
                }
            }
        }

        /// <summary>
        /// Write-only; it lets hit testing be switched off while the icons stay drawn.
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

        /// <summary>
        /// Anyone lets a tap pick the nearest favorite on screen. Onlyone makes every tap count as
        /// a hit on the current bubble without any search, so the single popped bubble stays
        /// selected.
        /// </summary>
        public enum Mode
        {
            Anyone,
            Onlyone,
        }

        public Mode BubbleMode
        {
            get { return this.m_bubblator.Mode; }
            set { this.m_bubblator.Mode = value; }
        }

        /// <summary>
        /// Order matters here. TextGenerator is set before the bubblator is built because its base
        /// constructor receives it. The m_inScreenItems field initializer has already run, so both
        /// helpers get the same list.
        /// </summary>
        public FavoriteComponent(Map map, TextBlockTextGenerator textGenerator)
        {
            this.m_map = map;
            this.TextGenerator = textGenerator;
            this.m_bubblator = new _AbstractBubblator(this);
            this.m_drawer = new _AbstractDrawer(this);
            this.m_bubblator.BubbleHitted += new EventHandler(m_bubblator_BubbleHitted);
            this.m_bubblator.BubbleLeftButtonHitted += new EventHandler(m_bubblator_BubbleLeftButtonHitted);
            this.m_bubblator.BubbleRightButtonHitted += new EventHandler(m_bubblator_BubbleRightButtonHitted);
        }

        /// <summary>
        /// These three handlers wrap the bubblator's current favorite in event args and re-raise
        /// them. CurrentFavoriteItem is read when the event fires, so it reflects the last hit or
        /// popup.
        /// </summary>
        void m_bubblator_BubbleRightButtonHitted(object sender, EventArgs e)
        {
            FavoriteHittedEventArgs args = new FavoriteHittedEventArgs()
            {
                FavoriteItem = m_bubblator.CurrentFavoriteItem,
            };
            if (FavoriteRightButtonHitted != null)
            {
                FavoriteRightButtonHitted(this, args);
            }
        }

        void m_bubblator_BubbleLeftButtonHitted(object sender, EventArgs e)
        {
            FavoriteHittedEventArgs args = new FavoriteHittedEventArgs()
            {
                FavoriteItem = m_bubblator.CurrentFavoriteItem,
            };
            if (FavoriteLeftButtonHitted != null)
            {
                FavoriteLeftButtonHitted(this, args);
            }
        }

        void m_bubblator_BubbleHitted(object sender, EventArgs e)
        {
            FavoriteHittedEventArgs args = new FavoriteHittedEventArgs()
            {
                FavoriteItem = m_bubblator.CurrentFavoriteItem,
            };
            if (FavoriteHitted != null)
            {
                FavoriteHitted(this, args);
            }
        }

        /// <summary>
        /// Only a change of Content matters: it lets an open bubble for that favorite refresh its
        /// text.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Content":
                    {
                        m_bubblator.FavoriteContentChanged(sender as FavoriteItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs for every change to the favorites collection, including those made by Add and
        /// Delete. The on-screen list is always marked dirty first.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            m_drawer.InScreenItemChanged = true;
            switch (e.Action)
            {
                // New items are subscribed so that later content edits reach an open bubble.
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (FavoriteItem item in e.NewItems)
                        {
                            item.PropertyChanged += OnItemPropertyChanged;
                        }
                    }
                    break;
                // Removed items are unsubscribed and the bubblator is told, so a bubble still
                // showing a deleted favorite is closed. Other actions change no subscriptions but
                // are still forwarded.
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (FavoriteItem item in e.OldItems)
                        {
                            item.PropertyChanged -= OnItemPropertyChanged;
                            m_bubblator.FavoriteDeleted(item);
                        }
                    }
                    break;
            }
            RaiseCollectionChanged(e);
        }

        /// <summary>
        /// Maps each of the six favorite types to a fixed group name; Load uses it to fill in a
        /// missing FavoriteGroupName. Any other type value throws ArgumentException, which aborts
        /// Load.
        /// </summary>
        private string ConvertFavorityTypeToFavoriteGroupName(FavoriteType type)
        {
            switch (type)
            {
                case FavoriteType.Home:
                    return "家";
                case FavoriteType.Foods:
                    return "餐饮";
                case FavoriteType.Friend:
                    return "好友地址";
                case FavoriteType.Game:
                    return "游乐场所";
                case FavoriteType.Other:
                    return "其他兴趣点";
                case FavoriteType.TeleEye:
                    return "电子眼";
                default:
                    throw new ArgumentException("ConvertFavorityTypeToFavoriteGroupName");
            }
        }

        /// <summary>
        /// Removing from the collection first runs OnCollectionChanged, which closes an open bubble
        /// for the item. The row is then deleted and committed at once.
        /// </summary>
        public void Delete(FavoriteItem item)
        {
            this.FavoriteItems.Remove(item);
            this.m_dataContext.FavoriteItems.DeleteOnSubmit(item);
            this.m_dataContext.SubmitChanges();
            m_drawer.InScreenItemChanged = true;
        }

        /// <summary>
        /// The item joins the collection and has its PropertyChanged hooked before it is queued for
        /// insert and submitted, so it appears immediately.
        /// </summary>
        public void Add(FavoriteItem item)
        {
            this.FavoriteItems.Add(item);
            this.m_dataContext.FavoriteItems.InsertOnSubmit(item);
            this.m_dataContext.SubmitChanges();
            m_drawer.InScreenItemChanged = true;
        }

        /// <summary>
        /// Commits pending changes to entities the context already tracks; the item argument itself
        /// is not used.
        /// </summary>
        public void Modify(FavoriteItem item)
        {
            this.m_dataContext.SubmitChanges();
        }

        public void SetOnlyFavorite(FavoriteItem favoriteItem)
        {
            m_bubblator.SetOnlyFavorite(favoriteItem);
        }

        /// <summary>
        /// Computes the bounding box of all favorites and asks listeners, through LocatedAndZoomed,
        /// to fit it on screen.
        /// </summary>
        public void ShowAll()
        {
            m_bubblator.SetSomeFavorites(this.FavoriteItems);
        }

        public void Load()
        {
            if (m_isLoaded)
            {
                return;
            }

            m_dataContext = new FavoriteDataContext(FavoriteDataContext.s_connectString);

            // A new database is created and version-checked, then the context is disposed and
            // reopened, so the query below runs on a fresh context.
            if (!m_dataContext.DatabaseExists())
            {
                // Create the database 
                m_dataContext.CreateDatabase();

                FavoriteDBUpdater dbUpdator = new FavoriteDBUpdater(m_dataContext, 1); 
                dbUpdator.CheckVersion();

                m_dataContext.Dispose();
                m_dataContext = new FavoriteDataContext(FavoriteDataContext.s_connectString);
            }
            else
            {
                // For an existing database the updater is asked to add the FavoriteGroupName
                // column and then to check the version, all before any row is read.
                FavoriteDBUpdater dbUpdator = new FavoriteDBUpdater(m_dataContext, 1);
                dbUpdator.AddColumn("FavoriteGroupName");
                dbUpdator.CheckVersion();
            }

            var items =
                from item in m_dataContext.FavoriteItems
                select item;
            // Rows with no group name get one derived from their FavoriteType, and all such edits
            // are committed in one SubmitChanges.
            foreach (FavoriteItem item in items)
            {
                if (string.IsNullOrEmpty(item.FavoriteGroupName))
                {
                    item.FavoriteGroupName = ConvertFavorityTypeToFavoriteGroupName(item.FavoriteType);
                }
            }
            m_dataContext.SubmitChanges();
            // The query is enumerated a second time to fill the collection. CollectionChanged is
            // hooked only afterwards, so the initial items raise no collection events and each
            // gets its PropertyChanged handler directly.
            m_items = new ObservableCollection<FavoriteItem>(items);
            m_items.CollectionChanged += OnCollectionChanged;
            foreach (FavoriteItem item in m_items)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
            // The flag is set and Loaded raised only after the collection is complete, so handlers
            // can read FavoriteItems without reloading.
            this.m_isLoaded = true;
            this.RaiseLoaded();
        }

        /// <summary>
        /// Switches to Anyone mode first, so later taps can select other favorites, then shows the
        /// bubble for the given item.
        /// </summary>
        public void PopupBubble(FavoriteItem item)
        {
            this.BubbleMode = Mode.Anyone;
            this.m_bubblator.Popup(item);
        }

        /// <summary>
        /// Both stepping methods delegate to the bubblator, which walks the collection with
        /// wraparound.
        /// </summary>
        public void GoBackward()
        {
            m_bubblator.GoBackward();
        }

        public void GoForward()
        {
            m_bubblator.GoForward();
        }

        /// <summary>
        /// Hit-tests taps against favorites currently on screen and drives the single popup bubble.
        /// m_item is the favorite the bubble belongs to, or null after a miss.
        /// </summary>
        private class _AbstractBubblator : IconBubblatorBase
        {
            FavoriteComponent m_host;
            FavoriteItem m_item;
            Map m_map;
            int m_hitDistance;

            /// <summary>
            /// Rebuilt by each Prepare, so it belongs to the most recently prepared favorite.
            /// </summary>
            private _Bubble CurrentBubble;
            /// <summary>
            /// The same list instance as the host's and the drawer's. Only the drawer's OnDraw
            /// fills it, so hits see what was last drawn.
            /// </summary>
            List<FavoriteItem> m_inScreenItems;
            public Mode Mode
            {
                get;
                set;
            }
            public FavoriteItem CurrentFavoriteItem
            {
                get { return this.m_item; }
            }

            public _AbstractBubblator(FavoriteComponent host)
                : base(host.TextGenerator)
            {
                this.m_host = host;
                this.m_map = m_host.m_map;
                this.Screen = host.m_map.Screen;
                this.m_inScreenItems = host.m_inScreenItems;
                // Search half-size in screen pixels is the base hit distance enlarged by a third,
                // e.g. 30 becomes (int)(30 + 9.99) = 39.
                this.m_hitDistance = (int)(this.HitScreenDistance + this.HitScreenDistance * 0.333);
            }

            /// <summary>
            /// Refreshes the open bubble only when it shows the same favorite, matched by Id, and a
            /// popup bubble exists; the new instance then replaces m_item.
            /// </summary>
            public void FavoriteContentChanged(FavoriteItem item)
            {
                if (m_item != null &&
                    m_item.Id == item.Id &&
                    this.PopupBubble != null)
                {
                    this.m_item = item;
                    this.CurrentBubble.FavoriteContentChanged(item);
                }
            }

            /// <summary>
            /// The reference is cleared only when the deletion actually closed the bubble;
            /// otherwise m_item still points at the deleted favorite.
            /// </summary>
            public void FavoriteDeleted(FavoriteItem item)
            {
                if (m_item != null &&
                    m_item.Id == item.Id &&
                    this.PopupBubble != null &&
                    CurrentBubble.FavoriteDeleted())
                {
                    m_item = null;
                }
            }

            /// <summary>
            /// Returns true when the tap should be handled. In Onlyone mode every tap is a hit and
            /// m_item is left as is.
            /// </summary>
            public override bool HitSelect(Vector2 position)
            {
                if (!this.Enabled)
                {
                    return false;
                }
                switch (Mode)
                {
                    case Mode.Onlyone:
                        return true;
                }
                double longitude16, latitude16;
                double leftDownLongitude16, leftDownLatitude16;
                double rightUpLongitude16, rightUpLatitude16;
                // Converts the tap and two corners m_hitDistance pixels away on each axis into map
                // coordinates. Min and max of the corners are taken so the box is valid even if
                // the conversion flips an axis.
                Screen.ConvertScreen2DToGeoCoordinate(position.X, position.Y, out longitude16, out latitude16);
                Screen.ConvertScreen2DToGeoCoordinate(position.X - this.m_hitDistance, position.Y - this.m_hitDistance, out leftDownLongitude16, out leftDownLatitude16);
                Screen.ConvertScreen2DToGeoCoordinate(position.X + this.m_hitDistance, position.Y + this.m_hitDistance, out rightUpLongitude16, out rightUpLatitude16);

                double _left = double.MaxValue, _bottom = double.MaxValue, _right = double.MinValue, _top = double.MinValue;

                if (leftDownLongitude16 < _left)
                {
                    _left = leftDownLongitude16;
                }
                if (leftDownLongitude16 > _right)
                {
                    _right = leftDownLongitude16;
                }
                if (leftDownLatitude16 < _bottom)
                {
                    _bottom = leftDownLatitude16;
                }
                if (leftDownLatitude16 > _top)
                {
                    _top = leftDownLatitude16;
                }

                if (rightUpLongitude16 < _left)
                {
                    _left = rightUpLongitude16;
                }
                if (rightUpLongitude16 > _right)
                {
                    _right = rightUpLongitude16;
                }
                if (rightUpLatitude16 < _bottom)
                {
                    _bottom = rightUpLatitude16;
                }
                if (rightUpLatitude16 > _top)
                {
                    _top = rightUpLatitude16;
                }
                // Box and tap point are truncated to int to match the integer coordinates stored
                // on each favorite.
                Rectangle _range = new Rectangle((int)_left, (int)_bottom, (int)(_right - _left), (int)(_top - _bottom));
                Point position16 = new Point((int)longitude16, (int)latitude16);
                long minDistance = long.MaxValue;
                bool ret = false;
                // Cleared before the search so a miss leaves no selection.
                this.m_item = null;
                foreach (FavoriteItem item in this.m_inScreenItems)
                {
                    Point itemPosition16 = new Point(item.Longitude, item.Latitude);
                    if (_range.Contains(itemPosition16))
                    {
                        // Squared distances are compared, with the product computed in long. Among
                        // favorites inside the box the closest wins; on a tie the earlier item in
                        // the list stays.
                        long x16 = position16.X - item.Longitude;
                        long y16 = position16.Y - item.Latitude;
                        long distance = x16 * x16 + y16 * y16;
                        if (distance < minDistance)
                        {
                            this.m_item = item;
                            minDistance = distance;
                            ret = true;
                        }
                    }
                }
                // A hit prepares the bubble for the chosen favorite; a miss returns false with
                // m_item null.
                if (ret)
                {
                    this.Prepare(this.m_item);
                    return true;
                }
                return false;
            }

            public void Popup(FavoriteItem item)
            {
                this.Prepare(item);
                this.Popup();
            }

            /// <summary>
            /// Copies the favorite's position and text into the bubblator, uses the favorite icon
            /// from the day texture table and hands a new _Bubble to the base. Showing it takes a
            /// separate Popup call, as Popup(FavoriteItem) makes.
            /// </summary>
            private void Prepare(FavoriteItem item)
            {
                this.m_item = item;
                this.Longitude = m_item.Longitude;
                this.Latitude = m_item.Latitude;
                this.TextContent = m_item.Content;
                this.IconTexture = POITextureTable.DayTextureTable[(ushort)POITextureTable.FavoriteNumber];
                this.CurrentBubble = new _Bubble(this);
                base.Prepare(this.CurrentBubble);
            }

            public void SetOnlyFavorite(FavoriteItem favoriteItem)
            {
                // Centers the map on the favorite before popping its bubble.
                this.m_map.Locate(favoriteItem.Longitude, favoriteItem.Latitude);
                this.Popup(favoriteItem);
            }

            /// <summary>
            /// Null or empty input does nothing. Otherwise left and right are the min and max
            /// longitude, bottom and top the min and max latitude. For example, points (10,5) and
            /// (20,1) give left 10, right 20, bottom 1, top 5, and a single favorite yields a
            /// zero-size box.
            /// </summary>
            public void SetSomeFavorites(IList<FavoriteItem> favorites)
            {
                if (favorites == null)
                {
                    return;
                }
                if (favorites.Count == 0)
                {
                    return;
                }
                FavoriteItem item = favorites[0];
                int left = item.Longitude;
                int right = left;
                int top = item.Latitude;
                int bottom = top;
                for (int index = 1; index < favorites.Count; index++)
                {
                    item = favorites[index];
                    if (left > item.Longitude)
                    {
                        left = item.Longitude;
                    }
                    if (right < item.Longitude)
                    {
                        right = item.Longitude;
                    }
                    if (top < item.Latitude)
                    {
                        top = item.Latitude;
                    }
                    if (bottom > item.Latitude)
                    {
                        bottom = item.Latitude;
                    }
                }
                m_host.RaiseLocateAndZoom(new LocateAndZoomEventArgs(left, bottom, right, top, true));
            }

            /// <summary>
            /// Shows the next index with wraparound: with 3 favorites and current index 2 it shows
            /// index 0. If the current favorite is no longer in the collection, IndexOf returns -1
            /// and index 0 is shown. With no current favorite the first is shown; with one favorite
            /// nothing changes.
            /// </summary>
            public void GoBackward()
            {
                if (m_item != null)
                {
                    int index = m_host.FavoriteItems.IndexOf(m_item);
                    if (m_host.FavoriteItems.Count > 1)
                    {
                        index++;
                        index = index % m_host.FavoriteItems.Count;
                        Popup(m_host.FavoriteItems[index]);
                    }
                }
                else if (m_host.FavoriteItems.Count != 0)
                {
                    Popup(m_host.FavoriteItems[0]);
                }
            }

            /// <summary>
            /// Shows the previous index; adding count before the modulo keeps it non-negative, e.g.
            /// index 0 of 3 becomes (-1 + 3) % 3 = 2. With no current favorite the first is shown.
            /// </summary>
            public void GoForward()
            {
                if (m_item != null)
                {
                    int index = m_host.FavoriteItems.IndexOf(m_item);
                    int count = m_host.FavoriteItems.Count;
                    if (count > 1)
                    {
                        index--;
                        index = (index + count) % count;
                        Popup(m_host.FavoriteItems[index]);
                    }
                }
                else if (m_host.FavoriteItems.Count != 0)
                {
                    Popup(m_host.FavoriteItems[0]);
                }
            }

            /// <summary>
            /// The visible bubble for one favorite.
            /// </summary>
            private class _Bubble : IconButton
            {
                _AbstractBubblator m_host;
                public _Bubble(_AbstractBubblator bubblator)
                    : base(bubblator)
                {
                    m_host = bubblator;
                }

                protected override Vector2 GeneratePosition()
                {
                    Vector2 position = base.GeneratePosition();
                    // Shifts the bubble 19 pixels up from the base position.
                    Vector2 offset = new Vector2(0, -19);
                    return position + offset;
                }

                /// <summary>
                /// In Onlyone mode the bubble claims every tap; otherwise the base hit test
                /// decides.
                /// </summary>
                public override bool HitSelect(Vector2 position)
                {
                    Mode m = m_host.Mode;
                    switch (m)
                    {
                        case Mode.Onlyone:
                            return true;
                    }
                    return base.HitSelect(position);
                }

                /// <summary>
                /// Replaces the text, flags it as asynchronous and sets _GenerateText as the action
                /// that lays it out again.
                /// </summary>
                public void FavoriteContentChanged(FavoriteItem item)
                {
                    this.TextContent = item.Content;
                    this.HasAsyncText = true;
                    this.TextGenerateAction = _GenerateText;
                }

                /// <summary>
                /// Closes the bubble only if it is shown or about to show, and reports whether it
                /// did.
                /// </summary>
                public bool FavoriteDeleted()
                {
                    switch (this.BubbleStatus)
                    {
                        case BubbleStatus.GoingShow:
                        case BubbleStatus.Shown:
                            {
                                base.Break();
                                return true;
                            }
                    }
                    return false;
                }

                /// <summary>
                /// Recomputes the size for the current text and the favorite's screen point,
                /// derives the content and bubble ranges from them, then requests a redraw.
                /// </summary>
                private void _GenerateText()
                {
                    Vector2 WHSize = this.GenerateWidthAndHeight();
                    Vector2 position = new Vector2();
                    Screen.ConvertGeoCoordinateToScreen2DXY(Longitude, Latitude, out position.X, out position.Y, false);
                    OriginPosition = position;
                    this.ButtonBubbleShape.CalcNormalRange(position, WHSize, ref ContentRange, ref BubbleRange);

                    NeedRedrawFlag = true;
                }
            }
        }

        /// <summary>
        /// Draws the favorite icon at each on-screen favorite and keeps the shared list of visible
        /// items that hit testing reads.
        /// </summary>
        private class _AbstractDrawer : AbstractDrawer
        {
            FavoriteComponent m_host;
            Map m_map;
            Screen m_screen;
            List<FavoriteItem> m_inScreenItems;
            private int m_textureXoffset;
            private int m_textureYoffset;
            private Texture2D Texture { get; set; }
            /// <summary>
            /// Dirty flag, true at start. While it is set, the next OnDraw rebuilds the visible
            /// list and NeedRedraw reports true.
            /// </summary>
            public bool InScreenItemChanged { get; set; }
            public bool Enabled { get; set; }
            public _AbstractDrawer(FavoriteComponent host)
            {
                this.m_host = host;
                this.m_map = host.m_map;
                this.m_screen = m_map.Screen;
                this.InScreenItemChanged = true;
                this.m_inScreenItems = host.m_inScreenItems;

                // Map rotation and view changes move favorites on or off screen, so both mark the
                // list dirty.
                this.m_map.Orientated += (o, e) =>
                {
                    InScreenItemChanged = true;
                };
                this.m_map.ViewChanged += (o, e) =>
                    {
                        InScreenItemChanged = true;
                    };
            }
            /// <summary>
            /// The offsets are half the texture size so the icon is centered on its point, e.g. a
            /// 32×24 texture gives 16 and 12.
            /// </summary>
            public override void OnLoadContent(EventArgs e)
            {
                Texture = this.Content.Load<Texture2D>("Favorite/Favorite");
                m_textureXoffset = this.Texture.Width / 2;
                m_textureYoffset = this.Texture.Height / 2;
                base.OnLoadContent(e);
            }

            /// <summary>
            /// Nothing is drawn while disabled. The visible list is rebuilt only when dirty; after
            /// that, every visible favorite is converted to screen space and drawn on each call.
            /// </summary>
            public override void OnDraw(GameTimerEventArgs e)
            {
                if (this.Enabled == false)
                {
                    return;
                }
                if (InScreenItemChanged)
                {
                    m_inScreenItems.Clear();
                    foreach (FavoriteItem item in m_host.FavoriteItems)
                    {
                        if (m_screen.JudgeGeoCoordinateWithinRange(item.Longitude, item.Latitude))
                        {
                            m_inScreenItems.Add(item);
                        }
                    }
                    InScreenItemChanged = false;
                }
                foreach (FavoriteItem item in this.m_inScreenItems)
                {
                    Vector2 position;
                    m_screen.ConvertGeoCoordinateToScreen2DXY(item.Longitude, item.Latitude,
                        out position.X, out position.Y, false);
                    position.X = position.X - m_textureXoffset;
                    position.Y = position.Y - m_textureYoffset;
                    this.SpriteBatch.Draw(Texture, position, Color.White);
                }
            }

            protected override bool NeedRedraw()
            {
                return InScreenItemChanged;
            }
        }


        /// <summary>
        /// Initialized at its declaration, so it already exists when the constructor builds the
        /// nested helpers that share it.
        /// </summary>
        private List<FavoriteItem> m_inScreenItems = new List<FavoriteItem>();
        private TextBlockTextGenerator TextGenerator
        {
            get;
            set;
        }
        
        public IBubbleButtonStyle BubbleButtonStyle
        {
            get
            {
                return this.m_bubblator.BubbleButtonStyle;
            }
            set
            {
                this.m_bubblator.BubbleButtonStyle = value;
            }
        }

        /// <summary>
        /// Both helpers are exposed through their base types; they are assigned only in the
        /// constructor.
        /// </summary>
        public AbstractBubbleSelector GetBubblator()
        {

            return m_bubblator;
        }

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        #region Events

        /// <summary>
        /// The three hit events carry the favorite that was current when the bubble reported the
        /// hit.
        /// </summary>
        public event EventHandler<FavoriteHittedEventArgs> FavoriteHitted;
        public event EventHandler<FavoriteHittedEventArgs> FavoriteLeftButtonHitted;
        public event EventHandler<FavoriteHittedEventArgs> FavoriteRightButtonHitted;
        /// <summary>
        /// Raised by ShowAll with the bounding box of all favorites.
        /// </summary>
        public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed;
        /// <summary>
        /// Forwarded from the favorites collection after the component's own bookkeeping.
        /// </summary>
        public event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;
        /// <summary>
        /// Raised at the end of the first successful Load.
        /// </summary>
        public event EventHandler Loaded;

        private _AbstractBubblator m_bubblator;
        private _AbstractDrawer m_drawer;

        private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
        {
            if (LocatedAndZoomed != null)
            {
                LocatedAndZoomed(this, e);
            }
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        private void RaiseLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
