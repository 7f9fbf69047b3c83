/*
 * Supplies the textures for a two-sided bubble button whose center images mark a begin point and
 * an end point, through one shared instance. Both edge textures come from ButtonBubbleShape's base
 * circle texture. The four center textures stay null until LoadButton is called with a
 * ContentManager. Only the first call loads anything, so callers must call LoadButton before
 * reading the center properties.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;

namespace Elnodor.LBS
{
    public sealed class StartEndButtonStyle : IBubbleButtonStyle
    {
        /// <summary>
        /// The only instance, because the constructor is private.
        /// </summary>
        public static readonly StartEndButtonStyle Instance = new StartEndButtonStyle();

        /// <summary>
        /// Set on the first LoadButton call, before any texture is loaded; every later call returns
        /// straight away.
        /// </summary>
        private bool m_buttonLoaded;

        private StartEndButtonStyle() { }

        public Texture2D LeftButtonTexture
        {
            get
            {
                return ButtonBubbleShape.ButtonLeftBasecircleTexture;
            }
        }

        public Texture2D LeftButtonCenterTexture { get; private set; }

        /// <summary>
        /// Returns the same ButtonBubbleShape texture as LeftButtonTexture, so both edges of the
        /// button draw the same circle image.
        /// </summary>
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

        public void LoadButton(ContentManager Content,GraphicsDevice device)
        {
            if (m_buttonLoaded)
            {
                return;
            }
            else
            {
                m_buttonLoaded = true;
            }

            // The four content paths are resolved by the ContentManager passed in, relative to its
            // root directory.
            LeftButtonCenterTexture = Content.Load<Texture2D>("Bubble/bubble.beginpoint");
            RightButtonCenterTexture = Content.Load<Texture2D>("Bubble/bubble.endpoint");

            LeftButtonCenterPressTexture = Content.Load<Texture2D>("Bubble/bubble.beginpoint.Press");
            RightButtonCenterPressTexture = Content.Load<Texture2D>("Bubble/bubble.endpoint.Press");
        }
    }
}
