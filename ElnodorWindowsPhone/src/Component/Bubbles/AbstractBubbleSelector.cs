using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡选择器：组件通过它在地图上弹出气泡。
    /// A selector is registered with a BubbleComponent. On a tap that no shown bubble takes, the
    /// BubbleComponent asks each selector's HitSelect; a selector that finds something under the
    /// finger prepares a bubble for it (Prepare) and returns true, and the BubbleComponent pops
    /// that bubble up. A selector can also pop a prepared bubble itself (Popup). Taps on the shown
    /// bubble and its buttons come back as this selector's events.
    /// </summary>
    public abstract class AbstractBubbleSelector
    {
        #region Fields

        private BubbleBase m_preparedBubble;

        #endregion

        #region Properties

        /// <summary>
        /// 是否可以选择
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// The BubbleComponent this selector is registered with.
        /// </summary>
        internal BubbleComponent BubbleComponent { get; set; }

        /// <summary>
        /// This selector's bubble that is up now; null when none is.
        /// </summary>
        protected BubbleBase PopupBubble { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Whether the selector takes a tap at the screen position; prepares the bubble to pop up
        /// when it has one for it.
        /// </summary>
        public abstract bool HitSelect(Vector2 position);

        /// <summary>
        /// Loads what the selector's bubbles draw with; called when the BubbleComponent loads its
        /// content.
        /// </summary>
        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// The bubble the next Popup shows.
        /// </summary>
        protected void Prepare(BubbleBase bubble)
        {
            bubble.Selector = this;
            m_preparedBubble = bubble;
        }

        /// <summary>
        /// Pops the prepared bubble up; the map is moved to it when the bubble's offset is enabled.
        /// </summary>
        protected void Popup()
        {
            Popup(m_preparedBubble != null && m_preparedBubble.BubbleOffsetEnabled);
        }

        /// <summary>
        /// Pops the prepared bubble up in place of the bubble shown; with adjustLocation the map is
        /// moved to it.
        /// </summary>
        protected void Popup(bool adjustLocation)
        {
            BubbleBase bubble = m_preparedBubble;
            if (bubble == null || BubbleComponent == null)
            {
                return;
            }
            m_preparedBubble = null;
            PopupBubble = bubble;
            BubbleComponent.Popup(bubble, adjustLocation);
        }

        /// <summary>
        /// Pops up the bubble HitSelect prepared, if it prepared one.
        /// </summary>
        internal void PopupPrepared()
        {
            Popup();
        }

        /// <summary>
        /// Takes this selector's bubble down.
        /// </summary>
        public void BreakBubble()
        {
            if (PopupBubble != null)
            {
                PopupBubble.Break();
            }
        }

        internal void OnBubbleBroken(BubbleBase bubble)
        {
            if (PopupBubble == bubble)
            {
                PopupBubble = null;
            }
            EventHandler<BubbleEventArgs> handler = BubbleBroken;
            if (handler != null)
            {
                handler(this, new BubbleEventArgs());
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// 气泡主体被点击
        /// </summary>
        public event EventHandler BubbleHitted;

        /// <summary>
        /// 气泡左按钮被点击
        /// </summary>
        public event EventHandler BubbleLeftButtonHitted;

        /// <summary>
        /// 气泡右按钮被点击
        /// </summary>
        public event EventHandler BubbleRightButtonHitted;

        /// <summary>
        /// 气泡被收起
        /// </summary>
        public event EventHandler<BubbleEventArgs> BubbleBroken;

        internal void RaiseBubbleHitted()
        {
            Raise(BubbleHitted);
        }

        internal void RaiseBubbleLeftButtonHitted()
        {
            Raise(BubbleLeftButtonHitted);
        }

        internal void RaiseBubbleRightButtonHitted()
        {
            Raise(BubbleRightButtonHitted);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
