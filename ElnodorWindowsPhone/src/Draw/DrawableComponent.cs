using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Draw
{
    /// <summary>
    /// A part of a drawer that its owner loads and draws itself, on the shared XNA objects.
    /// </summary>
    public abstract class DrawableComponent
    {
        protected SpriteBatch SpriteBatch
        {
            get { return GlobalXNAResource.SpriteBatch; }
        }

        protected GraphicsDevice GraphicsDevice
        {
            get { return GlobalXNAResource.GraphicsDevice; }
        }

        protected ContentManager Content
        {
            get { return GlobalXNAResource.Content; }
        }

        public virtual void LoadContent()
        {
        }

        public abstract void Draw(GameTimerEventArgs e);
    }
}
