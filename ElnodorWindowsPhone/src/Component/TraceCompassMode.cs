namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// How a TraceCompassComponent turns the map.
    /// </summary>
    public enum TraceCompassMode
    {
        /// <summary>
        /// The map is not turned.
        /// </summary>
        None,

        /// <summary>
        /// The heading points up.
        /// </summary>
        Head,

        /// <summary>
        /// North points up.
        /// </summary>
        North,

        /// <summary>
        /// North points up while the map is zoomed out too far to follow the heading.
        /// </summary>
        NorthHold,

        /// <summary>
        /// The heading of the location points up.
        /// </summary>
        LocationAngle,
    }
}
