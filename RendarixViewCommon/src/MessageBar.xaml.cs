/*
 * Shows a short text message in a popup that animates in, then closes itself after a set number of
 * seconds or when the border is tapped, and hides. ShowMessage sets the text and opens the popup.
 * The opening handler plays the entry animation and starts a one-second System.Threading.Timer
 * whose ticks count toward AutoCloseTime. Because those ticks arrive off the UI thread, the close
 * animation is posted through the Dispatcher. Its Completed event sets IsOpen to false, which
 * closes the popup and collapses the control. The PlaneProjection created by the opening animation
 * is the one the closing animation then animates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

namespace Rendarix.View.Common
{
    public partial class MessageBar : UserControl
    {
        private const int DEFAULT_AUTO_CLOSE_TIME = 2;//默认自动关闭的时间2秒
        /// <summary>
        /// Counts timer ticks since the last open. It is compared with AutoCloseTime and reset to 0
        /// on each open and on auto-close.
        /// </summary>
        private int m_timer = 0;//计算时间
        private Timer m_autoCloseTimer;//自动关闭的计时器

        public MessageBar()
        {
            InitializeComponent();
            Initialize();
        }
        private void Initialize()
        {
            this.AutoCloseTime = DEFAULT_AUTO_CLOSE_TIME;//自动关闭的时间2秒
            this.AnimationType = AnimationType.Flick;//动画效果
            // Starts collapsed so the control takes no layout space until IsOpen is set to true.
            base.Visibility = Visibility.Collapsed;
        }

        #region 动画效果
        /*
         按照动画类型生成动画
         */

        /// <summary>
        /// 消息框打开的动画
        /// </summary>
        private void OpenedAnimation(AnimationType type)
        {
            // Only Flick and Swivel produce an animation. Any other AnimationType returns before
            // the auto-close timer is started, so the bar then stays open until it is tapped.
            int startTime = 0;
            int endTime = 0;
            int startValue = 0;
            int endValue = 0;
            DependencyProperty planeDependencyProperty;
            switch (type)
            {
                case AnimationType.Flick:
                    startTime = 0;
                    endTime = 250;
                    // Flick slides the border in from the left: LocalOffsetX goes from minus the
                    // bar width to 0 over 250 ms, for example -480 to 0 for a bar 480 wide.
                    startValue = -this.Width;
                    endValue = 0;
                    // A new PlaneProjection is assigned on every open so the animation starts from
                    // a fresh value; ClosedAnimation later targets this same object.
                    this.MessageBorder.Projection = new PlaneProjection { LocalOffsetX = 0 };
                    planeDependencyProperty = PlaneProjection.LocalOffsetXProperty;
                    break;
                case AnimationType.Swivel:
                    // Swivel tips the border up around the X axis, with RotationX going from -90
                    // to 0 degrees in 125 ms.
                    startTime = 0;
                    endTime = 125;
                    startValue = -90;
                    endValue = 0;
                    this.MessageBorder.Projection = new PlaneProjection { RotationX = -90 };
                    planeDependencyProperty = PlaneProjection.RotationXProperty;
                    break;
                default:
                    return;
            }
            // Two key frames with a quadratic ease-out: the value starts at startValue at
            // startTime and decelerates into endValue at endTime.
            IEasingFunction easingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut };
            Storyboard sb = new Storyboard();
            DoubleAnimationUsingKeyFrames daukf = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame fromEdkf = new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(startTime), Value = startValue, EasingFunction = easingFunction };
            EasingDoubleKeyFrame toEdkf = new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(endTime), Value = endValue, EasingFunction = easingFunction };
            daukf.KeyFrames.Add(fromEdkf);
            daukf.KeyFrames.Add(toEdkf);
            Storyboard.SetTargetProperty(daukf, new PropertyPath(planeDependencyProperty));
            Storyboard.SetTarget(daukf, this.MessageBorder.Projection);
            sb.Children.Add(daukf);
            sb.Begin();

            // Replacing any earlier timer and zeroing the count makes a reopen restart the
            // countdown instead of closing early.
            if (m_autoCloseTimer != null)
                m_autoCloseTimer.Dispose();
            m_timer = 0;
            m_autoCloseTimer = new Timer(OnClosingPopup);
            // A due time of 0 makes the first tick fire at once. With AutoCloseTime 2 the count
            // reaches 2 on the second tick, about one second after opening.
            m_autoCloseTimer.Change(0, 1000);
        }

        /// <summary>
        /// 消息框关闭的动画
        /// </summary>
        private void ClosedAnimation(AnimationType type)
        {
            int startTime = 0;
            int endTime = 0;
            int startValue = 0;
            int endValue = 0;
            DependencyProperty planeDependencyProperty;
            switch (type)
            {
                case AnimationType.Flick:
                    startTime = 0;
                    endTime = 250;
                    startValue = 0;
                    // Closing continues in the opening direction: Flick slides on to +Width and
                    // Swivel rotates on to 90 degrees. No new projection is created, so the one
                    // left by OpenedAnimation is the one animated.
                    endValue = this.Width;
                    planeDependencyProperty = PlaneProjection.LocalOffsetXProperty;
                    break;
                case AnimationType.Swivel:
                    startTime = 0;
                    endTime = 125;
                    startValue = 0;
                    endValue = 90;
                    planeDependencyProperty = PlaneProjection.RotationXProperty;
                    break;
                default:
                    return;
            }

            // Storyboard work is posted to the Dispatcher so that it runs on the UI thread,
            // whichever thread calls this.
            base.Dispatcher.BeginInvoke(() =>
            {
                IEasingFunction easingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut };
                Storyboard sb = new Storyboard();
                DoubleAnimationUsingKeyFrames daukf = new DoubleAnimationUsingKeyFrames();
                EasingDoubleKeyFrame fromEdkf = new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(startTime), Value = startValue, EasingFunction = easingFunction };
                EasingDoubleKeyFrame toEdkf = new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(endTime), Value = endValue, EasingFunction = easingFunction };
                daukf.KeyFrames.Add(fromEdkf);
                daukf.KeyFrames.Add(toEdkf);
                Storyboard.SetTargetProperty(daukf, new PropertyPath(planeDependencyProperty));
                Storyboard.SetTarget(daukf, this.MessageBorder.Projection);
                sb.Children.Add(daukf);
                // The popup is closed only when the exit animation finishes, so the bar stays
                // visible while it moves out.
                sb.Completed += new EventHandler(OnClosedCompleted);
                sb.Begin();
            });
        }
        #endregion

        #region 触发的方法
        //当打开时触发
        private void OnMessagePopupOpened(object sender, EventArgs e)
        {
            // Each opening plays the entry animation for the current AnimationType and restarts
            // the auto-close countdown.
            OpenedAnimation(this.AnimationType);//打开处理
        }

        /// <summary>
        /// 自动关闭时触发的事件
        /// </summary>
        /// <param name="state"></param>
        private void OnClosingPopup(object state)
        {
            // Runs on a thread-pool thread once per second. Only the counter is touched here, and
            // the close itself is posted to the UI thread.
            m_timer++;
            if (m_timer >= this.AutoCloseTime)//计时的时间 >= 设定的时间
            {
                m_timer = 0;
                base.Dispatcher.BeginInvoke(() =>
                {
                    ClosedAnimation(this.AnimationType);
                });

                // The timer is disposed from inside its own callback once the close has been
                // queued, so no further ticks are counted.
                m_autoCloseTimer.Dispose();
            }
        }

        /// <summary>
        /// 点击提示信息选项框关闭消息框
        /// </summary>
        private void OnMessageBorderTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Tapping closes right away with the same exit animation used for auto-close.
            base.Dispatcher.BeginInvoke(() =>
            {
                ClosedAnimation(this.AnimationType);
            });
        }

        /// <summary>
        /// 动画播放完成时触发
        /// </summary>
        private void OnClosedCompleted(object sender, EventArgs e)
        {
            this.IsOpen = false;
        }
        #endregion

        #region 属性模型
        #region 自动关闭的时间(以秒计算,默认是2秒)
        public int AutoCloseTime { get; set; }
        #endregion

        #region 动画效果(枚举定义)
        public AnimationType AnimationType { get; set; }
        #endregion

        #region 是否为打开状态
        public bool IsOpen
        {
            private set
            {
                // The popup is forced closed before the new value is applied, so setting true on
                // an already open bar goes through a close and a fresh open.
                if (this.MessagePopup.IsOpen)
                    this.MessagePopup.IsOpen = false;
                this.MessagePopup.IsOpen = value;
                // Visibility follows the open state so that a closed bar takes no layout space.
                base.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }

            get
            {
                return this.MessagePopup.IsOpen;
            }
        }
        #endregion

        #region 展示的文本信息
        /// <summary>
        /// 展示的文本信息
        /// </summary>
        public string Text
        {
            get
            {
                return this.MessageTextBlock.Text;
            }

            private set
            {
                this.MessageTextBlock.Text = value;
            }
        }
        #endregion

        #region 宽度
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            // This int Width is read back from the popup's width. Setting it sizes the popup and
            // the border together, and the Flick animations use it as their slide distance.
            get
            {
                return (int)this.MessagePopup.Width;
            }
            set
            {
                this.MessagePopup.Width = (double)value;
                this.MessageBorder.Width = (double)value;
            }
        }
        #endregion

        #endregion

        #region 模型处理方法
        /// <summary>
        /// 打开自动关闭的消息框
        /// </summary>
        public void ShowMessage(string message)
        {
            // The text is set before opening so the first frame of the animation already shows the
            // new message.
            this.Text = message;
            this.IsOpen = true;
        }
        #endregion
    }
}
