/*
 * Generic mutable pair holding an X and a Y value of one type.
 */
namespace Elnodor.LBS
{
    public class Coordinate<T>
    {
        public T X;
        public T Y;

        #region 构造
        public Coordinate(T x, T y)
        {
            X = x;
            Y = y;
        }
        #endregion
    }
}
