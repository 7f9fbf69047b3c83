using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A colour that goes from one colour to another and back, again and again.
    /// </summary>
    public class ColorFlashAnimation
    {
        private Color m_from;
        private Color m_to;
        private float m_seconds;

        public Color CurrentColor { get; private set; }

        /// <summary>
        /// Flashes between the two colours, a whole cycle taking the given seconds.
        /// </summary>
        public void SetColor(Color from, Color to, float seconds)
        {
            m_from = from;
            m_to = to;
            m_seconds = seconds;
            CurrentColor = from;
        }

        public void Update(GameTimerEventArgs e)
        {
            float phase = (float)(e.TotalTime.TotalSeconds % m_seconds) / m_seconds;
            CurrentColor = Color.Lerp(m_from, m_to, phase < 0.5f ? phase * 2 : (1 - phase) * 2);
        }
    }
}
