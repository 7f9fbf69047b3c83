/*
 * A Grid that slides itself along one axis by animating the local offset of its PlaneProjection.
 * The movement comes from drag and flick gestures or from calls to Extend and Contract. Once the
 * element's position relative to the application root visual is measured (m_updateSuccess), the
 * offset handler derives the animation endpoints m_from and m_to, which differ by Offset, and the
 * drag bounds Left/Right or Top/Bottom. Gesture handlers are attached only while IsActive is true.
 * Drags move the projection inside those bounds, and a release or flick snaps it to one endpoint
 * through the single shared storyboard, with a duration proportional to the distance.
 * ChangePhoneOrientation rescales the stored position when the page rotates.
 */
namespace Rendarix.View.Common
{
    using System;

    using Microsoft.Phone.Controls;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    

    public class ActiveGrid : Grid
    {
        private static readonly Point Origin = new Point(0, 0);

        /// <summary>
        /// The animation's target property switches between this path and OffsetYPath when
        /// OffsetDirection changes, so only one axis animates at a time.
        /// </summary>
        private static readonly PropertyPath OffsetXPath = new PropertyPath(PlaneProjection.LocalOffsetXProperty);

        private static readonly PropertyPath OffsetYPath = new PropertyPath(PlaneProjection.LocalOffsetYProperty);

        /// <summary>
        /// Time budget for a move over the full Offset distance; OnRaiseOffsetChanged turns it into
        /// a per-unit rate through its Milliseconds component.
        /// </summary>
        private static readonly TimeSpan ExtendTime = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Contract counterpart of ExtendTime: a full-length contraction is budgeted half the time
        /// of an extension.
        /// </summary>
        private static readonly TimeSpan ContractTime = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// Scale factor applied to the stored location in ChangePhoneOrientation: divided into it
        /// when rotating to landscape, multiplied in when rotating to portrait.
        /// </summary>
        private static double VIEW_PORT_RATIO = 0.6;

        private static int DIFFERENCE_VALUE = 320;
#region Constructors and Destructors

        public ActiveGrid()
        {
            // Every offset read and write in this class goes through this PlaneProjection, casting
            // Projection back to PlaneProjection.
            this.Projection = new PlaneProjection();
            m_storyboard = new Storyboard();
            // Doubles playback speed, so each computed Duration takes half as long on screen; a
            // 500 ms duration plays in about 250 ms.
            m_storyboard.SpeedRatio = 2.0;

            this.m_animation = new DoubleAnimation
            {
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
            };

            // The single animation is reused for every move; only From, To, Duration and the
            // target property change between runs.
            Storyboard.SetTarget(m_animation, this.Projection);
            Storyboard.SetTargetProperty(m_animation, OffsetXPath);
            this.m_storyboard.Children.Add(this.m_animation);

            // Both assignments equal the registered defaults, and the property callbacks raise the
            // private events below without a null check, so the handlers must be attached before
            // any real change to these properties.
            this.OffsetDirection = Orientation.Horizontal;
            this.Offset = 0;
            this.RaiseOffsetChanged += OnRaiseOffsetChanged;
            this.RaiseOffsetDirectionChanged += OnRaiseOffsetDirectionChanged;
            this.RaiseIsActiveStateChanged += OnRaiseIsActiveStateChanged;
            this.Loaded += OnLoaded;
        }
#endregion

        /// <summary>
        /// Gets 或这是Left
        /// </summary>
        private double Left { get; set; }

        /// <summary>
        /// Gets 或这是Right
        /// </summary>
        private double Right { get; set; }

        /// <summary>
        /// Gets 或这是Top
        /// </summary>
        private double Top { get; set; }

        /// <summary>
        /// Gets 或这是Bottom
        /// </summary>
        private double Bottom { get; set; }

        /// <summary>
        /// Gets a value indicating whether 是否伸展
        /// </summary>
        public bool IsExtend
        {
            // Becomes true when ExtendAnimation starts and false when ContractAnimation starts, so
            // it reflects the last requested move, not a finished one.
            get
            {
                return this.m_extend;
            }
        }

        #region OffsetDirection Property

        /// <summary>
        /// 目标偏移方向
        /// </summary>
        public Orientation OffsetDirection
        {
            get
            {
                return (Orientation)this.GetValue(OffsetDirectionProperty);
            }
            set
            {
                this.SetValue(OffsetDirectionProperty, value);
            }
        }

        /// <summary>
        /// OffsetDirectionProperty 属性获取或是设置Dependency Property
        /// </summary>
        public static readonly DependencyProperty OffsetDirectionProperty =
            DependencyProperty.Register(
                "OffsetDirection",
                typeof(Orientation),
                typeof(ActiveGrid),
                new PropertyMetadata(
                    Orientation.Horizontal,
                    OnOffsetDirectionPropertyChanged));

        /// <summary>
        /// 依赖项属性已更改时使用此方法
        /// </summary>
        /// <param name="obj">元素的对象</param>
        /// <param name="e">属性的相关参数</param>
        static void OnOffsetDirectionPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var gestureTarget = (ActiveGrid)obj;
            // Routes the change to OnRaiseOffsetDirectionChanged, which retargets the animation to
            // the other projection axis.
            gestureTarget.RaiseOffsetDirectionChanged(null, EventArgs.Empty);
        }

        #endregion OffsetDirectionProperty Property

        #region Offset Property

        public double Offset
        {
            get
            {
                return (double)this.GetValue(OffsetProperty);
            }
            set
            {
                this.SetValue(OffsetProperty, value);
            }
        }

        /// <summary>
        /// OffsetProperty 属性获取或是设置Dependency Property
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register(
                "Offset", typeof(double), typeof(ActiveGrid), new PropertyMetadata(0.0, OnOffsetPropertyChanged));

        /// <summary>
        /// 依赖项属性已更改时使用此方法
        /// </summary>
        /// <param name="obj">元素的对象</param>
        /// <param name="e">属性的相关参数</param>
        static void OnOffsetPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var gestureTarget = (ActiveGrid)obj;
            // Routes the change to OnRaiseOffsetChanged, which recomputes the speed rates,
            // endpoints and drag bounds.
            gestureTarget.RaiseOffsetChanged(null, EventArgs.Empty);
        }

        #endregion Offset Property

        /// <summary>
        /// 偏移动画
        /// </summary>
        /// <param name="from">起始位置</param>
        /// <param name="to">目标位置</param>
        private void ExtendAnimation(double from, double to)
        {
            // Retries the position measurement if it has not yet succeeded; the animation below
            // runs with the current endpoints either way.
            if (!this.m_updateSuccess)
            {
                this.UpdateLocation();
            }

            this.m_animation.From = from;
            this.m_animation.To = to;
            // Duration grows with distance: with Offset 250 the rate is 500/250 = 2 ms per unit,
            // so a move from 100 to 250 gets 300 ms before the SpeedRatio halves it.
            double milliseconds = this.m_extendRate * Math.Abs(from - to);
            this.m_animation.Duration = TimeSpan.FromMilliseconds(milliseconds);
            this.m_storyboard.Begin();
            // Set as soon as the storyboard begins, before the movement has finished.
            this.m_extend = true;
        }

        /// <summary>
        /// 偏移动画收缩
        /// </summary>
        /// <param name="from">起始位置</param>
        /// <param name="to">目标位置</param>
        private void ContractAnimation(double from, double to)
        {
            if (!this.m_updateSuccess)
            {
                this.UpdateLocation();
            }

            this.m_animation.From = from;
            this.m_animation.To = to;
            double milliseconds = this.m_contractRate * Math.Abs(from - to);
            this.m_animation.Duration = TimeSpan.FromMilliseconds(milliseconds);
            this.m_storyboard.Begin();
            this.m_extend = false;
        }

        /// <summary>
        /// 将原点映射转换到根可视化
        /// </summary>
        private void UpdateLocation()
        {
            // Maps the element's top-left corner to root-visual coordinates; until this succeeds,
            // the endpoints cannot be computed and the method gives up below.
            if (!this.m_updateSuccess)
            {
                this.m_updateSuccess = this.TransformToVisual(Application.Current.RootVisual).TryTransform(Origin, out this.m_location);
            }

            if (!this.m_updateSuccess)
            {
                return;
            }

            // When already extended, the projection jumps straight to Offset on the active axis
            // instead of animating there.
            if (this.IsExtend)
            {
                switch (this.OffsetDirection)
                {
                    case Orientation.Horizontal:
                        {
                            (this.Projection as PlaneProjection).LocalOffsetX = this.Offset;
                        }
                        break;
                    case Orientation.Vertical:
                        {
                            (this.Projection as PlaneProjection).LocalOffsetY = this.Offset;
                        }
                        break;
                    default:
                        break;
                }
            }

            // Endpoints are measured from the element's root-relative position minus its own
            // margin, and m_to is always m_from + Offset. For example, X 400 with Margin.Left 400
            // gives m_from 0, and Offset -300 gives m_to -300.
            switch (this.OffsetDirection)
            {
                case Orientation.Horizontal:
                    {
                        this.m_from = this.m_location.X - this.Margin.Left;
                        this.m_to = this.m_location.X + this.Offset - this.Margin.Left;
                        // Left/Right (or Top/Bottom) must hold the smaller and larger endpoint
                        // because the drag code tests offset > Left && offset < Right; a negative
                        // Offset puts m_to below m_from.
                        if (this.m_from > this.m_to)
                        {
                            this.Left = this.m_to;
                            this.Right = this.m_from;
                        }
                        else
                        {
                            this.Left = this.m_from;
                            this.Right = this.m_to;
                        }
                    }
                    break;
                case Orientation.Vertical:
                    {
                        this.m_from = this.m_location.Y - this.Margin.Top;
                        this.m_to = this.m_location.Y + this.Offset - this.Margin.Top;
                        if (this.m_from > this.m_to)
                        {
                            this.Top = this.m_to;
                            this.Bottom = this.m_from;
                        }
                        else
                        {
                            this.Top = this.m_from;
                            this.Bottom = this.m_to;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #region IsActive Property

        /// <summary>
        /// 是否为活动网格
        /// </summary>
        public bool IsActive
        {
            get
            {
                return (bool)this.GetValue(IsActiveDependencyProperty);
            }
            set
            {
                this.SetValue(IsActiveDependencyProperty, value);
            }
        }

        public static readonly DependencyProperty IsActiveDependencyProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ActiveGrid), new PropertyMetadata(false, OnIsActiveStateChanged));

        /// <summary>
        /// Forwards a real change of IsActive to OnRaiseIsActiveStateChanged, which attaches or
        /// detaches the gesture handlers.
        /// </summary>
        static void OnIsActiveStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != e.NewValue)
            {
                var gestureTarget = (ActiveGrid)obj;
                gestureTarget.RaiseIsActiveStateChanged(null, EventArgs.Empty);
            }
        }

        #endregion IsActive Property

        /// <summary>
        ///  是否允许自由滑动
        /// </summary>
        public bool FreeFlick
        {
            get
            {
                return (bool)this.GetValue(FreeFlickDependencyProperty);
            }
            set
            {
                this.SetValue(FreeFlickDependencyProperty, value);
            }
        }

        /// <summary>
        /// FreeFlickDependencyProperty 属性获取或是设置Dependency Property
        /// </summary>
        public static readonly DependencyProperty FreeFlickDependencyProperty =
            DependencyProperty.Register("FreeFlick", typeof(bool), typeof(ActiveGrid), new PropertyMetadata(false, null));

        /// <summary>
        /// 伸展子菜单栏
        /// </summary>
        public void Extend()
        {
            // The first call made before the position is known only measures it and returns
            // without animating, so a caller may need to call Extend again.
            if (!this.m_updateSuccess)
            {
                this.UpdateLocation();
                return;
            }

            if (!this.IsActive)
            {
                return;
            }

            // A running move is never interrupted or restarted from here.
            if (this.m_storyboard.GetCurrentState() == ClockState.Active)
            {
                return;
            }

            // Equal endpoints mean Offset is zero, so there is nothing to move; this also keeps
            // the rate computed from a zero Offset out of use.
            if (this.m_from == this.m_to)
            {
                return;
            }

            // Always animates the full distance from m_from, regardless of where a drag left the
            // projection.
            this.ExtendAnimation(this.m_from, this.m_to);
        }

        /// <summary>
        /// 收缩子菜单栏
        /// </summary>
        public void Contract()
        {
            if (!this.m_updateSuccess)
            {
                this.UpdateLocation();
                return;
            }

            if (!this.IsActive)
            {
                return;
            }

            if (this.m_storyboard.GetCurrentState() == ClockState.Active)
            {
                return;
            }

            if (this.m_from == this.m_to)
            {
                return;
            }

            // Same guards as Extend, then animates the reverse path from m_to back to m_from.
            this.ContractAnimation(this.m_to, this.m_from);
        }

        /// <summary>
        ///   Changes the phone orientation.
        /// </summary>
        /// <param name="orientation">页面方向</param>
        /// <returns>
        ///   是否更新成功
        /// </returns>
        public bool ChangePhoneOrientation(PageOrientation orientation)
        {
            // Deactivating first detaches the gesture handlers while positions are recomputed.
            // Every exit path below restores the saved value, which reattaches them when it was
            // true.
            bool isActive = this.IsActive;
            this.IsActive = false;
            // A rotation during a running move is refused with false, leaving the stored state
            // untouched.
            if (this.m_storyboard.GetCurrentState() == ClockState.Active)
            {
                this.IsActive = isActive;
                return false;
            }

            // Landscape values map to horizontal and portrait values to vertical; any other
            // PageOrientation leaves the default horizontal.
            Orientation orie = Orientation.Horizontal;
            switch (orientation)
            {
                case PageOrientation.Landscape:
                case PageOrientation.LandscapeLeft:
                case PageOrientation.LandscapeRight:
                    orie = Orientation.Horizontal;
                    break;
                case PageOrientation.Portrait:
                case PageOrientation.PortraitUp:
                case PageOrientation.PortraitDown:
                    orie = Orientation.Vertical;
                    break;
                default:
                    break;
            }

            // While extended, the stored location is rescaled instead of measured again, then the
            // projection snaps to Offset and the endpoints and bounds are rebuilt.
            if (this.IsExtend)
            {
                Orientation direction = this.OffsetDirection;
                switch (direction)
                {
                    case Orientation.Horizontal:
                        switch (orie)
                        {
                            case Orientation.Horizontal:
                                {
                                    // This break leaves only the inner switch, so when the
                                    // orientation kind has not changed nothing is rescaled or
                                    // recomputed for the horizontal direction.
                                    if (m_preOrientation == Orientation.Horizontal)
                                    {
                                        break;
                                    }

                                    // Rotating from portrait to landscape undoes the portrait
                                    // scaling: a stored X of 180 becomes 180 / 0.6 = 300, and
                                    // rotating back gives 300 * 0.6 = 180.
                                    m_location.X = m_location.X / VIEW_PORT_RATIO;
                                    (this.Projection as PlaneProjection).LocalOffsetX = this.Offset;
                                    this.m_from = this.m_location.X - this.Margin.Left;
                                    this.m_to = this.m_location.X + this.Offset - this.Margin.Left;
                                    if (this.m_from > this.m_to)
                                    {
                                        this.Left = this.m_to;
                                        this.Right = this.m_from;
                                    }
                                    else
                                    {
                                        this.Left = this.m_from;
                                        this.Right = this.m_to;
                                    }
                                }
                                break;
                            case Orientation.Vertical:
                                {
                                    if (m_preOrientation == Orientation.Vertical)
                                    {
                                        break;
                                    }

                                    m_location.X = m_location.X * VIEW_PORT_RATIO;
                                    (this.Projection as PlaneProjection).LocalOffsetX = this.Offset;
                                    this.m_from = this.m_location.X - this.Margin.Left;
                                    this.m_to = this.m_location.X + this.Offset - this.Margin.Left;
                                    if (this.m_from > this.m_to)
                                    {
                                        this.Left = this.m_to;
                                        this.Right = this.m_from;
                                    }
                                    else
                                    {
                                        this.Left = this.m_from;
                                        this.Right = this.m_to;
                                    }
                                }
                                break;
                            default:
                                break;
                        }

                        break;
                    case Orientation.Vertical:
                        switch (orie)
                        {
                            case Orientation.Horizontal:
                                {
                                    // For the vertical direction only the rescale depends on the
                                    // previous orientation; the snap and endpoint rebuild after
                                    // this switch run in every case.
                                    if (m_preOrientation != Orientation.Horizontal)
                                    {
                                        m_location.Y = m_location.Y / VIEW_PORT_RATIO;
                                    }
                                }
                                break;
                            case Orientation.Vertical:
                                {
                                    if (m_preOrientation != Orientation.Vertical)
                                    {
                                        m_location.Y = m_location.Y * VIEW_PORT_RATIO;
                                    }
                                }

                                break;
                        }

                        (this.Projection as PlaneProjection).LocalOffsetY = this.Offset;
                        this.m_from = this.m_location.Y - this.Margin.Top;
                        this.m_to = this.m_location.Y + this.Offset - this.Margin.Top;
                        if (this.m_from > this.m_to)
                        {
                            this.Top = this.m_to;
                            this.Bottom = this.m_from;
                        }
                        else
                        {
                            this.Top = this.m_from;
                            this.Bottom = this.m_to;
                        }

                        break;
                    default:
                        break;
                }
            }
            else
            {
                // When contracted, the position is measured afresh from the visual tree; on
                // failure the previous IsActive and the new orientation are still stored before
                // returning false.
                this.m_updateSuccess = this.TransformToVisual(Application.Current.RootVisual).TryTransform(Origin, out this.m_location);
                if (!this.m_updateSuccess)
                {
                    this.IsActive = isActive;
                    this.m_preOrientation = orie;
                    return false;
                }

                // The measurement has just succeeded and IsExtend is false, so this call only
                // rebuilds the endpoints and bounds.
                this.UpdateLocation();
            }

            // Recording the orientation here lets the next call skip rescaling when the
            // orientation kind is unchanged.
            this.IsActive = isActive;
            this.m_preOrientation = orie;
            return true;
        }

        #region System Event Callback
        /// <summary>
        /// 元素被载入后调用的事件
        /// </summary>
        /// <param name="sender">事件参数</param>
        /// <param name="e">事件对象</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Measures the position only once; later Loaded events keep the existing measurement.
            if (this.m_updateSuccess)
            {
                return;
            }

            this.m_updateSuccess = this.TransformToVisual(Application.Current.RootVisual).TryTransform(Origin, out this.m_location);
            // Runs both handlers directly, because they skip their work while the position is
            // unknown. The endpoints and the animation's target axis are therefore set only now.
            this.OnRaiseOffsetChanged(sender, e);
            this.OnRaiseOffsetDirectionChanged(sender, e);
        }

        /// <summary>
        /// 偏移位置改变引发的事件
        /// </summary>
        /// <param name="sender">事件参数</param>
        /// <param name="e">事件对象</param>
        private void OnRaiseOffsetChanged(object sender, EventArgs e)
        {
            // Computed before the position check so the rates are ready for any later animation.
            // For example, Offset -250 gives 500/250 = 2 and 250/250 = 1 ms per unit.
            this.m_extendRate = ExtendTime.Milliseconds / Math.Abs(this.Offset);
            this.m_contractRate = ContractTime.Milliseconds / Math.Abs(this.Offset);

            if (!this.m_updateSuccess)
            {
                return;
            }

            // A running move is stopped because its From/To were based on the old Offset.
            ClockState state = this.m_storyboard.GetCurrentState();
            if (state == ClockState.Active)
            {
                this.m_storyboard.Stop();
            }
            switch (this.OffsetDirection)
            {
                case Orientation.Horizontal:
                    {
                        this.m_from = this.m_location.X - this.Margin.Left;
                        this.m_to = this.m_location.X + this.Offset - this.Margin.Left;
                        if (this.m_from > this.m_to)
                        {
                            this.Left = this.m_to;
                            this.Right = this.m_from;
                        }
                        else
                        {
                            this.Left = this.m_from;
                            this.Right = this.m_to;
                        }
                    }
                    break;
                case Orientation.Vertical:
                    {
                        this.m_from = this.m_location.Y - this.Margin.Top;
                        this.m_to = this.m_location.Y + this.Offset - this.Margin.Top;
                        if (this.m_from > this.m_to)
                        {
                            this.Top = this.m_to;
                            this.Bottom = this.m_from;
                        }
                        else
                        {
                            this.Top = this.m_from;
                            this.Bottom = this.m_to;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 偏移方向改变引发的事件
        /// </summary>
        /// <param name="sender">事件参数</param>
        /// <param name="e">事件对象</param>
        private void OnRaiseOffsetDirectionChanged(object sender, EventArgs e)
        {
            // Retargeting waits until the position is known; until then the animation keeps the X
            // path set in the constructor.
            if (!this.m_updateSuccess)
            {
                return;
            }

            switch (this.OffsetDirection)
            {
                case Orientation.Horizontal:
                    Storyboard.SetTargetProperty(this.m_animation, OffsetXPath);
                    break;
                case Orientation.Vertical:
                    Storyboard.SetTargetProperty(this.m_animation, OffsetYPath);
                    break;
                default:
                    break;
            }
        }

        private void OnRaiseIsActiveStateChanged(object sender, EventArgs e)
        {
            if (this.IsActive)
            {
                // Attaches the gesture handlers to the listener the gesture service returns for
                // this element; the listener is kept so the same instance can be detached later.
                this.m_gestureListener = SilverlightGestureService.GetGestureListener(this);
                this.m_gestureListener.Flick += this.OnFlick;
                this.m_gestureListener.DragDelta += this.OnDragDelta;
                this.m_gestureListener.DragStarted += this.OnDragStarted;
                this.m_gestureListener.DragCompleted += this.OnDragCompleted;
            }
            else
            {
                // Detaches from the listener stored when IsActive last became true.
                this.m_gestureListener.Flick -= this.OnFlick;
                this.m_gestureListener.DragDelta -= this.OnDragDelta;
                this.m_gestureListener.DragStarted -= this.OnDragStarted;
                this.m_gestureListener.DragCompleted -= this.OnDragCompleted;
            }
        }
        #endregion


        #region DragGestureEventCallbacks
        /// <summary>
        /// 拖动完成时调用的事情
        /// </summary>
        /// <param name="sender">事件参数</param>
        /// <param name="e">拖动完成事件对象</param>
        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            if (!this.m_updateSuccess)
            {
                return;
            }

            // A flick has already started an animation for this gesture, so the release only
            // clears the flag and skips the snap.
            if (this.m_FlickFlag)
            {
                this.m_FlickFlag = false;
                return;
            }

            if (this.m_storyboard.GetCurrentState() == ClockState.Active)
            {
                return;
            }

            switch (this.OffsetDirection)
            {
                case Orientation.Horizontal:
                    {
                        double offset = (this.Projection as PlaneProjection).LocalOffsetX;
                        // Only a release strictly between the bounds snaps; a projection resting
                        // exactly on an endpoint is left alone.
                        if (offset > Left && offset < Right)
                        {
                            // The midpoint decides the direction. With Offset 300 a release at 200
                            // is past 150 and extends to m_to; with Offset -300 a release at -100
                            // is not below -150 and contracts to m_from.
                            double mid = this.Offset / 2;
                            if ((this.Offset > 0 && offset > mid) || (this.Offset < 0 && offset < mid))
                            {
                                this.ExtendAnimation(offset, this.m_to);
                            }
                            else
                            {
                                this.ContractAnimation(offset, this.m_from);
                            }
                        }
                    }
                    break;
                case Orientation.Vertical:
                    {
                        double offset = (this.Projection as PlaneProjection).LocalOffsetY;
                        if (offset > Top && offset < Bottom)
                        {
                            double mid = this.Offset / 2;
                            if ((this.Offset > 0 && offset > mid) || (this.Offset < 0 && offset < mid))
                            {
                                this.ExtendAnimation(offset, this.m_to);
                            }
                            else
                            {
                                this.ContractAnimation(offset, this.m_from);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 开始拖动时调用的事件
        /// </summary>
        /// <param name="sender">参数对象</param>
        /// <param name="e">事件对象</param>
        private void OnDragStarted(object sender, DragStartedGestureEventArgs e)
        {
            if (!this.m_updateSuccess)
            {
                return;
            }
        }

        /// <summary>
        /// 拖动中调用的事件
        /// </summary>
        /// <param name="sender">事件参数</param>
        /// <param name="e">事件对象</param>
        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (!this.m_updateSuccess)
            {
                return;
            }

            // While a flick is animating, further drag deltas of the same gesture are ignored.
            if (this.m_FlickFlag)
            {
                return;
            }

            switch (this.OffsetDirection)
            {
                case Orientation.Horizontal:
                    {
                        // A step that would land on or beyond a bound is dropped whole rather than
                        // clamped, so fast drags can stop short of the edge.
                        double offset = (this.Projection as PlaneProjection).LocalOffsetX + e.HorizontalChange;
                        if (offset > Left && offset < Right)
                        {
                            (this.Projection as PlaneProjection).LocalOffsetX += e.HorizontalChange;
                        }
                    }
                    break;
                case Orientation.Vertical:
                    {
                        double offset = (this.Projection as PlaneProjection).LocalOffsetY + e.VerticalChange;
                        if (offset > Top && offset < Bottom)
                        {
                            (this.Projection as PlaneProjection).LocalOffsetY += e.VerticalChange;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 滑动时调用的事件
        /// </summary>
        /// <param name="sender">事件参数</param>
        /// <param name="e">滑动事件对象</param>
        private void OnFlick(object sender, FlickGestureEventArgs e)
        {
            if (!this.m_updateSuccess)
            {
                return;
            }

            // Offset zero means equal endpoints, so no flick does anything.
            if (this.m_from == this.m_to)
            {
                return;
            }

            switch (this.OffsetDirection)
            {
                case Orientation.Horizontal:
                    double offset = (this.Projection as PlaneProjection).LocalOffsetX;
                    // Angles are in degrees. With a negative Offset, a flick within 45 degrees of
                    // 0 contracts, and one within 45 degrees of 180 extends only when FreeFlick is
                    // set; the non-negative case swaps these ranges.
                    if (this.Offset < 0)
                    {
                        if (e.Angle >= 315 || e.Angle <= 45)
                        {
                            // Tells the following drag events that this gesture is already
                            // handled.
                            this.m_FlickFlag = true;
                            this.ContractAnimation(offset, this.m_from);
                            return;
                        }

                        if (this.FreeFlick && e.Angle >= 135 && e.Angle <= 225)
                        {
                            this.m_FlickFlag = true;
                            this.ExtendAnimation(offset, this.m_to);
                            return;
                        }
                    }
                    else
                    {
                        if (e.Angle >= 135 && e.Angle <= 225)
                        {
                            this.m_FlickFlag = true;
                            this.ContractAnimation(offset, this.m_from);
                            return;
                        }

                        if (this.FreeFlick)
                        {
                            if (e.Angle >= 315 || e.Angle <= 45)
                            {
                                this.m_FlickFlag = true;
                                this.ExtendAnimation(offset, this.m_to);
                                return;
                            }
                        }
                    }

                    break;
                // Same pattern around 90 and 270 degrees: with a negative Offset, near 90
                // contracts and near 270 extends under FreeFlick. Flicks outside these ranges
                // leave the projection as it is.
                case Orientation.Vertical:
                    double offsetY = (this.Projection as PlaneProjection).LocalOffsetY;
                    if (this.Offset < 0)
                    {
                        if (e.Angle >= 45 && e.Angle <= 135)
                        {
                            this.ContractAnimation(offsetY, this.m_from);
                            return;
                        }

                        if (this.FreeFlick && e.Angle >= 225 && e.Angle <= 315)
                        {
                            this.ExtendAnimation(offsetY, this.m_to);
                            return;
                        }
                    }
                    else
                    {
                        if (e.Angle >= 225 && e.Angle <= 315)
                        {
                            this.ContractAnimation(offsetY, this.m_from);
                            return;
                        }

                        if (this.FreeFlick)
                        {
                            if (e.Angle >= 45 && e.Angle <= 135)
                            {
                                this.ExtendAnimation(offsetY, this.m_to);
                                return;
                            }
                        }
                    }

                    break;
            }
        }

        #endregion EventCallbacks

        /// <summary>
        /// Animation start point and contracted position on the active axis; rebuilt whenever
        /// Offset, the measured location or the orientation changes.
        /// </summary>
        private double m_from;

        /// <summary>
        /// Extended position, always m_from + Offset when computed.
        /// </summary>
        private double m_to;

        /// <summary>
        /// Set by a horizontal flick; cleared by the next drag completion.
        /// </summary>
        private bool m_FlickFlag;

        private bool m_extend;

        /// <summary>
        /// True once the root-relative location has been measured; most public and gesture entry
        /// points do nothing else until then.
        /// </summary>
        private bool m_updateSuccess;

        /// <summary>
        /// Milliseconds of animation per unit of distance when extending; multiplied by the
        /// distance in ExtendAnimation.
        /// </summary>
        private double m_extendRate;

        private double m_contractRate;

        /// <summary>
        /// Assigned the first time IsActive becomes true, and used to detach the handlers when it
        /// turns false.
        /// </summary>
        private SilverlightGestureListener m_gestureListener;

        /// <summary>
        /// Orientation kind recorded by the last ChangePhoneOrientation call; it starts horizontal,
        /// so the first portrait call rescales an extended location.
        /// </summary>
        private Orientation m_preOrientation = Orientation.Horizontal;

        private Storyboard m_storyboard;

        private DoubleAnimation m_animation;

        /// <summary>
        /// 目标位置
        /// </summary>
        private Point m_location = Origin;

        #region EventHandle
        /// <summary>
        /// 提升到偏移事件
        /// </summary>
        private event EventHandler RaiseOffsetChanged;
        /// <summary>
        /// 提升到偏移方向改变事件
        /// </summary>
        private event EventHandler RaiseOffsetDirectionChanged;
        /// <summary>
        /// 提升到滑动状态改变事件
        /// </summary>
        private event EventHandler RaiseIsActiveStateChanged;

        /// <summary>
        /// 动画播放完成后的处理事件
        /// </summary>
        public event EventHandler AnimationCompleted
        {
            // Forwards to the shared storyboard, so subscribers are notified after both extend and
            // contract moves.
            add
            {
                this.m_storyboard.Completed += value;
            }
            remove
            {
                this.m_storyboard.Completed -= value;
            }
        }
        #endregion
    }
}
