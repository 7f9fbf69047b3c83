namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// The compass of a map, turned with it.
    /// </summary>
    public class CompassComponent
    {
        public CompassComponent(Map map)
        {
            Map = map;
        }

        public Map Map { get; private set; }
    }
}
