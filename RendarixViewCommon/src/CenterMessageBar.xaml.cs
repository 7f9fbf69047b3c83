/*
 * Shows a message in a popup and hides it after a number of seconds or when tapped. ShowMessage
 * sets the text and opens the popup, and OnMessagePopupOpened then starts a one-second timer. The
 * timer callback runs off the UI thread and counts ticks in m_timer until AutoCloseTime is
 * reached. It then queues the close onto the Dispatcher and disposes the timer. The IsOpen setter
 * keeps the control's own Visibility in step with the popup.
 */
using System;
using System.Windows.Controls;

using System.Threading;
using System.Windows.Threading;
using System.Windows.Input;

namespace Rendarix.View.Common
{
    public partial class CenterMessageBar : UserControl
    {
        /// <summary>
        /// Copied into AutoCloseTime by Initialize, so each new bar closes itself after this many
        /// ticks unless the caller changes it.
        /// </summary>
        private const int DEFAULT_AUTO_CLOSE_TIME = 2;//单位秒
        
        /// <summary>
        /// Tick counter shared between OpenedAnimation and the timer callback; it is reset to 0
        /// when the popup opens and when the limit is reached.
        /// </summary>
        private int m_timer = 0;

        /// <summary>
        /// Replaced by a new timer each time the popup opens.
        /// </summary>
        private Timer m_autoCloseTimer;

        public CenterMessageBar()
        {
            InitializeComponent();

            Initialize();
        }

        private void Initialize()
        {
            AutoCloseTime = DEFAULT_AUTO_CLOSE_TIME;
            AnimationType = AnimationType.Flick;
            // The bar starts hidden and only becomes visible through the IsOpen setter.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void OpenedAnimation(AnimationType type)
        {
            // Disposing the previous timer stops a second timer from also incrementing m_timer
            // when a new message opens before the last one closed.
            if (m_autoCloseTimer != null)
                m_autoCloseTimer.Dispose();
            m_timer = 0;
            m_autoCloseTimer = new Timer(new TimerCallback(OnClosingPopup));
            // The due time is 0, so the first tick runs at once. With AutoCloseTime 2, ticks come
            // at about 0 s and 1 s, and the close is queued about one second after opening.
            m_autoCloseTimer.Change(0, 1000);
        }

        private void ClosedAnimation(AnimationType type)
        {
            IsOpen = false;
        }

        #region 事件方法
        private void OnMessagePopupOpened(object sender, EventArgs e)
        {
            OpenedAnimation(AnimationType);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the close that touches UI elements is sent through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private void OnClosingPopup(object state)
        {
            m_timer++;
            if (m_timer >= AutoCloseTime)
            {
                m_timer = 0;
                Dispatcher.BeginInvoke(() => 
                    {
                        ClosedAnimation(AnimationType);
                    });
                // Disposed after the close is queued, so no further ticks increment the counter.
                m_autoCloseTimer.Dispose();
            }
        }

        private void OnMessageBorderTap(object sender, GestureEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
                {
                    ClosedAnimation(AnimationType);
                });
        }

        private void OnClosedCompleted(object sender, EventArgs e)
        {
            IsOpen = false;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 指定自动关闭消息窗口的时间，单位秒
        /// </summary>
        public int AutoCloseTime { get; set; }

        /// <summary>
        /// 设置消息窗口显示的动画类型
        /// </summary>
        public AnimationType AnimationType { get; set; }

        /// <summary>
        /// 指定消息窗口是否显示
        /// </summary>
        public bool IsOpen
        {
            // Forces the popup closed before applying the new value, so setting true on an already
            // open popup closes and reopens it.
            private set
            {
                if (MessagePopup.IsOpen)
                    MessagePopup.IsOpen = false;
                MessagePopup.IsOpen = value;

                Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }

            get
            {
                return MessagePopup.IsOpen;
            }
        }

        /// <summary>
        /// 获取或设置消息框显示的消息
        /// </summary>
        public string Text
        {
            get
            {
                return MessageTextBlock.Text;
            }

            private set
            {
                MessageTextBlock.Text = value;
            }
        }

        /// <summary>
        /// 获取或设置消息框的宽度
        /// </summary>
        public int Width
        {
            get
            {
                // The cast drops any fractional part of the popup's double width.
                return (int)MessagePopup.Width;
            }
            set
            {
                // The popup and its border get the same width so the border fills the popup.
                MessagePopup.Width = value;
                MessageBorder.Width = value;
            }
        }
        #endregion

        #region 公开方法
        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="message">提示信息</param>
        public void ShowMessage(string message)
        {
            // The text is set before opening, so the popup never shows the previous message.
            Text = message;
            IsOpen = true;
        }
        #endregion

    }
}
