using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Something that changes over the frames it is updated in. Playing is raised when it starts,
    /// then Completed when it reaches its end or Stopped when it is stopped before.
    /// </summary>
    public interface IAnimation
    {
        void Update(GameTimerEventArgs e);

        void Stop();

        event EventHandler Playing;

        event EventHandler Completed;

        event EventHandler Stopped;
    }
}
