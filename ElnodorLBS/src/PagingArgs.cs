/*
 * Immutable paging request: a start and a count, set only by the constructor and not
 * range-checked.
 */
namespace Elnodor.LBS
{
    ///<summary>
    ///分页参数
    ///</summary>
    public class PagingArgs
    {
        public int PageStart
        {
            get;
            private set;
        }
        public int PageCount
        {
            get;
            private set;
        }
        public PagingArgs(int start,int count)
        {
            PageStart = start;
            PageCount = count;
        }
    }
}
