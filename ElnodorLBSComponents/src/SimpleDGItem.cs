/*
 * A base class for button-state items: it exposes the global sprite batch, graphics device,
 * content manager and accent color. It offers overridable load, update, draw and deactivation
 * hooks plus Tap and Activated events. Subclasses must implement NeedRedraw. The default press and
 * unpress drawing stretches the matching texture over the given region with no tint.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;


namespace Elnodor.LBS.Components
{
    /// <summary>
    /// 符合各个两个虚拟按钮抽象类，继承该类，实现虚拟按钮
    /// </summary>
    public abstract class SimpleDGItem 
    {
        /// <summary>
        /// 图片对象，虚拟按钮按下状态
        /// </summary>
        protected Texture2D m_pressTexture;

        /// <summary>
        /// 图片对象，虚拟按钮未按下状态
        /// </summary>
        protected Texture2D m_unpressTexture;

        protected SpriteBatch SpriteBatch
        {
            // Every item draws through the same global batch as the other users of
            // GlobalXNAResource.
            get { return GlobalXNAResource.SpriteBatch; }
        }
        protected  GraphicsDevice GraphicsDevice
        {
            get { return GlobalXNAResource.GraphicsDevice; }
        }

        /// <summary>
        /// 获取全局内容加载
        /// </summary>
        protected ContentManager Content
        {
            get { return GlobalXNAResource.Content; }
        }

        /// <summary>
        /// 获取系统强调色（在手机主题中可以设置）
        /// </summary>
        protected Color AccentColor
        {
            get { return GlobalXNAResource.AccentColor; }
        }

        /// <summary>
        /// 获取虚拟按钮是否需要重绘
        /// </summary>
        public abstract bool NeedRedraw();

        /// <summary>
        /// 加载内容
        /// </summary>
        public virtual void OnLoadContent(EventArgs e)
        {
        }
        /// <summary>
        /// 在屏幕帧序到达时触发
        /// </summary>
        public virtual void OnUpdate(GameTimerEventArgs e)
        {
        }

        /// <summary>
        /// 在虚拟按钮按下时触发
        /// </summary>
        public virtual void OnDrawPress(GameTimerEventArgs e, Rectangle region)
        {
            // SpriteBatch.Draw needs the batch to be begun already, so callers must call this
            // between Begin and End.
            var sb = SpriteBatch;
            sb.Draw(m_pressTexture, region, Color.White);
        }
        /// <summary>
        /// 在虚拟按钮处于松开时触发
        /// </summary>
        public virtual void OnDrawUnpress(GameTimerEventArgs e, Rectangle region)
        {
            SpriteBatch.Draw(m_unpressTexture, region, Color.White);
        }

        /// <summary>
        /// 在虚拟按钮被点击时触发
        /// </summary>
        public virtual void OnTap()
        {
            // Copying the handler to a local first means a handler removed after the null check is
            // still not called as null.
            EventHandler handler = Tap;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 当虚拟按钮失活时触发
        /// </summary>
        public virtual void Deactivated()
        {
        }

        /// <summary>
        /// 触发激活事件
        /// </summary>
        public void RaiseActivated()
        {
            // Raising only calls whatever handlers are subscribed; the item keeps no activated
            // flag of its own.
            EventHandler handler = Activated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 虚拟按钮激活事件
        /// </summary>
        public event EventHandler Activated;

        /// <summary>
        /// 虚拟按钮被点击时触发
        /// </summary>
        public event EventHandler Tap;
    }
}
