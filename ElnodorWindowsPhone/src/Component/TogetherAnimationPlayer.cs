using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Plays all its registered animations side by side: each frame updates every one, and Stop
    /// stops every one. Their events are raised again by the player.
    /// </summary>
    public class TogetherAnimationPlayer : IAnimation
    {
        private readonly List<IAnimation> m_animations = new List<IAnimation>();

        public event EventHandler Playing;

        public event EventHandler Completed;

        public event EventHandler Stopped;

        public void Register(IAnimation animation)
        {
            m_animations.Add(animation);
            animation.Playing += (o, e) => Raise(Playing, o, e);
            animation.Completed += (o, e) => Raise(Completed, o, e);
            animation.Stopped += (o, e) => Raise(Stopped, o, e);
        }

        public void Update(GameTimerEventArgs e)
        {
            foreach (IAnimation animation in m_animations)
            {
                animation.Update(e);
            }
        }

        public void Stop()
        {
            foreach (IAnimation animation in m_animations)
            {
                animation.Stop();
            }
        }

        private void Raise(EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
