using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A cross at the centre of the map screen, marking the point the map is centred on, drawn
    /// while Enabled.
    /// </summary>
    public class MapTargetComponent : IDrawable
    {
        private const int ARM = 12;

        private readonly _AbstractDrawer m_drawer;

        public MapTargetComponent(Map map)
        {
            m_drawer = new _AbstractDrawer(map.Screen);
        }

        public bool Enabled
        {
            get { return m_drawer.Enabled; }
            set { m_drawer.Enabled = value; }
        }

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            private readonly Screen m_screen;
            private bool m_enabled;
            private bool m_needRedraw;

            public _AbstractDrawer(Screen screen)
            {
                m_screen = screen;
            }

            public bool Enabled
            {
                get { return m_enabled; }
                set
                {
                    m_needRedraw |= m_enabled != value;
                    m_enabled = value;
                }
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                m_needRedraw = false;
                if (!m_enabled)
                {
                    return;
                }
                int x = m_screen.MapScreenWidth / 2;
                int y = m_screen.MapScreenHeight / 2;
                SpriteBatch.Draw(DrawComponent.Point1x1White, new Rectangle(x - ARM, y - 1, ARM * 2, 2), Color.Black);
                SpriteBatch.Draw(DrawComponent.Point1x1White, new Rectangle(x - 1, y - ARM, 2, ARM * 2), Color.Black);
            }

            protected override bool NeedRedraw()
            {
                return m_needRedraw;
            }
        }
    }
}
