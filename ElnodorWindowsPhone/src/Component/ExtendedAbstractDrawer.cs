using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A drawer that a layered drawer (the map view) calls itself: OnDraw among the map's layers,
    /// then DrawSurface over all of them.
    /// </summary>
    public abstract class ExtendedAbstractDrawer : AbstractDrawer
    {
        public virtual void DrawSurface(GameTimerEventArgs e)
        {
        }
    }
}
