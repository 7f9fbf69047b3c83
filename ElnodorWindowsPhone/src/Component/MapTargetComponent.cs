namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A cross at the centre of the map screen, shown while Enabled. Only GPSTraceComponent
    /// switches it, and nothing in the app makes either, so it holds the switch alone.
    /// </summary>
    public class MapTargetComponent
    {
        public bool Enabled { get; set; }
    }
}
