// Stand-in for XNA's GameTimerEventArgs (Microsoft.Xna.Framework, phone only), for this project's
// phone host: the times a GameTimer hands to its Update and Draw handlers.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTimerEventArgs : EventArgs
    {
        public GameTimerEventArgs(TimeSpan totalTime, TimeSpan elapsedTime)
        {
            TotalTime = totalTime;
            ElapsedTime = elapsedTime;
        }

        /// <summary>
        /// Time since the timer was first started.
        /// </summary>
        public TimeSpan TotalTime { get; private set; }

        /// <summary>
        /// Time since the previous Update (or Draw).
        /// </summary>
        public TimeSpan ElapsedTime { get; private set; }
    }
}
