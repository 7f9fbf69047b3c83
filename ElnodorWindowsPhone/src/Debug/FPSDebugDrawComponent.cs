using System;
using Elnodor.WindowsPhone.Component;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Debug
{
    /// <summary>
    /// Writes the frames drawn in the last second in the top-left corner, in the road-number font.
    /// </summary>
    public class FPSDebugDrawComponent : IDrawable
    {
        private readonly _AbstractDrawer m_drawer = new _AbstractDrawer();

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            private int m_frames;
            private int m_framesPerSecond;
            private TimeSpan m_secondStart;

            public override void OnDraw(GameTimerEventArgs e)
            {
                m_frames++;
                if (e.TotalTime - m_secondStart >= TimeSpan.FromSeconds(1))
                {
                    m_framesPerSecond = m_frames;
                    m_frames = 0;
                    m_secondStart = e.TotalTime;
                }
                SpriteBatch.DrawString(GlobalXNAResource.RoadNumFont, m_framesPerSecond + " fps", new Vector2(4, 4), Color.Red);
            }

            protected override bool NeedRedraw()
            {
                return false;
            }
        }
    }
}
