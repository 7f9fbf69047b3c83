/*
 * Supplies the textures for a two-button bubble, with a search button on the left and a route
 * button on the right, each with a normal and a pressed centre image. Only one instance exists.
 * LoadButton fills the four centre textures from content once. The outer base textures are not
 * loaded here; they are read from ButtonBubbleShape on every get.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;

namespace Elnodor.LBS.View.Bubble
{
    /// <summary>
    /// 周边搜索气泡使用单例模式，statusbar bubble 使用静态方式实例，所以声明为静态
    /// Around search 和 statusbar bubble功能上有相关的逻辑处理，但是statusbar bubble 函数中调用StatusBarBubbleShape中方法，显示太过复杂。
    /// </summary>
    public sealed class AroundSearchRCButtonStyle : IBubbleButtonStyle
    {
        /// <summary>
        /// Separate construct
        /// </summary>
        private AroundSearchRCButtonStyle()
        {
        }

        private bool m_buttonLoaded = false;

        /// <summary>
        /// 单例模式
        /// </summary>
        public static readonly AroundSearchRCButtonStyle Instance = new AroundSearchRCButtonStyle();

        public Texture2D LeftButtonTexture
        {
            get
            {
                return ButtonBubbleShape.ButtonLeftBasecircleTexture;
            }
        }

        /// <summary>
        /// Null until LoadButton has run, like the other three centre textures.
        /// </summary>
        public Texture2D LeftButtonCenterTexture { get; private set; }

        public Texture2D RightButtonTexture
        {
            get
            {
                return ButtonBubbleShape.ButtonLeftBasecircleTexture;
            }
        }

        public Texture2D RightButtonCenterTexture { get; private set; }

        public Texture2D RightButtonCenterPressTexture { get; private set; }

        public Texture2D LeftButtonCenterPressTexture { get; private set; }

        public void LoadButton(ContentManager Content, GraphicsDevice device)
        {
            // The flag is set before any load, so every later call returns at once, even if
            // loading threw during the first call.
            if (this.m_buttonLoaded == true)
                return;
            this.m_buttonLoaded = true;
            {//载入周边搜索 
                this.LeftButtonCenterTexture = Content.Load<Texture2D>("Bubble/bubblebutton.search.unpress");
                this.LeftButtonCenterPressTexture = Content.Load<Texture2D>("Bubble/bubblebutton.search.press");
            }
            {//路线选择
                this.RightButtonCenterTexture = Content.Load<Texture2D>("Bubble/bubblebutton.routecal.unpress");
                this.RightButtonCenterPressTexture = Content.Load<Texture2D>("Bubble/bubblebutton.routecal.press");
            }
        }
    }
}
