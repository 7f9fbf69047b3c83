/*
 * Holds result containers for location searches: a POI result set with a total hit count capped at
 * 96 and a fixed-size array of displayed items that can be indexed, enumerated and printed as a
 * numbered list, plus plain holders for walking or bus route results and for guidance points.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using System.Collections;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS
{
    // POI检索结果
    public class POICollection : IEnumerable<POI>
    {
        private int m_iTotalCount;

        private POI[] m_aSearchedPoies;

        /// <summary>
        /// Leaves the count at 0 and the result array unset, so SearchPoies returns null for an
        /// instance built this way.
        /// </summary>
        public POICollection() 
        { 

        }
        /// <summary>
        /// totalCount is clamped to at most 96 (150 becomes 96), while displayCount is not limited
        /// and sets the array length; the slots start null and are filled through the indexer.
        /// </summary>
        public POICollection(int totalCount,int displayCount)
        {
            if(totalCount > 96){
                totalCount = 96;
            }
            m_iTotalCount = totalCount;
            m_aSearchedPoies = new POI[displayCount];
        }
        // 返回检索结果
        public POI[] SearchPoies
        {
            get
            {
                return m_aSearchedPoies;
            }
        }
        // 返回命中的符合检索条件的总数目，最大96条 
        public int TotalCount
        {
            get
            {
                return m_iTotalCount;
            }
        }
        public POI this[int index]
        {
            get
            {
                return m_aSearchedPoies[index];
            }
            set
            { 
                m_aSearchedPoies[index] = value; 
            }
        }

        /// <summary>
        /// Writes the total line, then one line per array slot numbered from 1, such as "1  "
        /// followed by that POI's own ToString text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("总数：{0}", this.TotalCount));
            for (int i = 0; i < m_aSearchedPoies.Length; i++)
            {
                builder.AppendLine(string.Format("{0}  {1}", i + 1, m_aSearchedPoies[i].ToString()));
            }

            return builder.ToString();
        }

        #region IEnumerable<POI> 成员

        public IEnumerator<POI> GetEnumerator()
        {
            // Casting the array to IEnumerable<POI> yields the typed enumerator; the non-generic
            // version below walks the same array.
            return ((IEnumerable<POI>)m_aSearchedPoies).GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_aSearchedPoies.GetEnumerator();
        }

        #endregion
    }

    //步行，公交检索结果集
    public class WalkOrBusRouteCollection
    {
        public string DestinationAddress {
            get;
            set;
        }

        public string DestinationName {
            get;
            set;
        }

        public WalkOrBusRoute[] Routes { 
            get ;
            set;
        }
    }
    //导引信息实体类
    public class GuidInfo
    {
        //导引点位置
        public Point GuidPoint;

        //导引方向
        public GuidDirectionType GuidDirection;

        //导引类型
        public GuidCodeType GuidCode;

        //导引信息
        public string GuidMessage;
    }
}
