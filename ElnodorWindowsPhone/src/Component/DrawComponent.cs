using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// The root of a page's draw chain: it draws nothing itself and makes the 1x1 white texture
    /// that drawers stretch into plain rectangles.
    /// </summary>
    public class DrawComponent : IDrawable
    {
        private readonly _AbstractDrawer m_drawer = new _AbstractDrawer();

        public DrawComponent()
        {
            m_drawer.Linked = true;
        }

        /// <summary>
        /// Made when the chain's content is loaded.
        /// </summary>
        public static Texture2D Point1x1White { get; private set; }

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            public override void OnLoadContent(EventArgs e)
            {
                if (Point1x1White == null)
                {
                    Point1x1White = new Texture2D(GraphicsDevice, 1, 1);
                    Point1x1White.SetData(new[] { Color.White });
                }
            }

            protected override bool NeedRedraw()
            {
                return false;
            }
        }
    }
}
