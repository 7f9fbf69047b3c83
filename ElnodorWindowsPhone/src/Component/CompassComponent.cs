namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// The compass of a map, that a TraceCompassComponent is made with. Nothing asks it for its map
    /// again, so it holds nothing.
    /// </summary>
    public class CompassComponent
    {
        public CompassComponent(Map map)
        {
        }
    }
}
