using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Lets one of its registered animations run at a time: the one that starts stops the one
    /// running. An animation may be registered with several players, and each of them stops what
    /// it runs against.
    /// </summary>
    public class MutexAnimationPlayer : IAnimation
    {
        /// <summary>
        /// The registered animation running now, or null.
        /// </summary>
        public IAnimation CurrentAnimation { get; private set; }

        public event EventHandler Playing;

        /// <summary>
        /// The running animation reached its end.
        /// </summary>
        public event EventHandler Completed;

        public event EventHandler Stopped;

        public void Register(IAnimation animation)
        {
            animation.Playing += (o, e) =>
            {
                IAnimation previous = CurrentAnimation;
                CurrentAnimation = animation;
                if (previous != null && previous != animation)
                {
                    previous.Stop();
                }
                Raise(Playing);
            };
            animation.Completed += (o, e) =>
            {
                if (CurrentAnimation == animation)
                {
                    CurrentAnimation = null;
                    Raise(Completed);
                }
            };
            animation.Stopped += (o, e) =>
            {
                if (CurrentAnimation == animation)
                {
                    CurrentAnimation = null;
                    Raise(Stopped);
                }
            };
        }

        public void Update(GameTimerEventArgs e)
        {
            if (CurrentAnimation != null)
            {
                CurrentAnimation.Update(e);
            }
        }

        public void Stop()
        {
            if (CurrentAnimation != null)
            {
                CurrentAnimation.Stop();
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
