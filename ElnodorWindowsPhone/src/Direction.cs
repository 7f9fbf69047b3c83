namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// 八个方位，从东起顺时针。
    /// </summary>
    public enum Direction
    {
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest,
        North,
        NothEast,
    }
}
