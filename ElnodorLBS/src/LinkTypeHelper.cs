/*
 * Adds an extension that compares two link types, treating any type as equal to itself and W and V
 * as equal to each other in either order.
 */
namespace Elnodor.LBS
{
    public static class LinkTypeHelper
    {
        public static bool ExpressSame(this LinkType a, LinkType b)
        {
            if(a == b)
            {
                return true;
            }
            if((a == LinkType.W && b == LinkType.V)
                ||(a == LinkType.V && b == LinkType.W))
            {
                return true;
            }

            return false;
        }
    }
}
