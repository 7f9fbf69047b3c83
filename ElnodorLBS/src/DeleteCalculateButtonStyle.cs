/*
 * Supplies the textures for a two-button bubble as one shared instance. Both sides return the same
 * base-circle texture from ButtonBubbleShape. The centre and pressed textures stay null until
 * LoadButton is first called, which loads the "del" assets for the left button and the "routecal"
 * assets for the right.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;

namespace Elnodor.LBS
{
    public sealed class DeleteCalculateButtonStyle : IBubbleButtonStyle
	{
		private DeleteCalculateButtonStyle()
		{
		}

		public Texture2D LeftButtonTexture
		{
			get { return ButtonBubbleShape.ButtonLeftBasecircleTexture; }
		}

		public Texture2D LeftButtonCenterTexture
		{
			get;
			private set;
		}

		public Texture2D RightButtonTexture
		{
			get { return ButtonBubbleShape.ButtonLeftBasecircleTexture; }
		}

		public Texture2D RightButtonCenterTexture
		{
			get;
			private set;
		}

        public Texture2D RightButtonCenterPressTexture
        {
            get;
            private set;
        }

        public Texture2D LeftButtonCenterPressTexture
        {
            get;
            private set;
        }

		private bool m_buttonLoaded = false;
		public void LoadButton(ContentManager Content, GraphicsDevice device)
		{
			// Only the first call loads anything; the ContentManager passed on later calls is
			// ignored, and device is not used here.
			if (m_buttonLoaded) return;

			m_buttonLoaded = true;

            LeftButtonCenterTexture = Content.Load<Texture2D>("Route\\bubblebutton.del");
			RightButtonCenterTexture = Content.Load<Texture2D>("Route\\bubblebutton.routecal");
            RightButtonCenterPressTexture = Content.Load<Texture2D>("Route\\bubblebutton.proutecal");
            LeftButtonCenterPressTexture = Content.Load<Texture2D>("Route\\bubblebutton.pdel");
		}


		/// <summary>
		/// Created once when the class initialises; the private constructor keeps this the only
		/// instance.
		/// </summary>
		public static readonly DeleteCalculateButtonStyle Instance = new DeleteCalculateButtonStyle();
	}
}
