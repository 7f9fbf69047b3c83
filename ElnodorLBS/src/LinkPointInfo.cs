/*
 * Immutable pair of an index and a link id, both fixed at construction.
 */
namespace Elnodor.LBS
{
    public class LinkPointInfo
    {
        public readonly int Index;
        public readonly int LinkId;


        //最近点标.
        public LinkPointInfo(int index, int linkId)
        {
            Index = index;
            LinkId = linkId;
        }
    }
}
