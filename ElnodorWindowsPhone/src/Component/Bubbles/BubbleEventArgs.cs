using System;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡事件参数
    /// </summary>
    public class BubbleEventArgs : EventArgs
    {
        public BubbleEventArgs(BubbleBase bubble)
        {
            Bubble = bubble;
        }

        /// <summary>
        /// 事件所涉及的气泡
        /// </summary>
        public BubbleBase Bubble { get; private set; }
    }
}
