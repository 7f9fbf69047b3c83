/*
 * Describes one link of a route: its type, length, duration, geometry, name and guidance entries,
 * plus its index and flags within a sequence of links. A derived class adds a bus identifier and
 * stations. ToString joins the GuidMessage of every GuidInfo with no separator and returns a fixed
 * placeholder text when the result is empty. LinkInfo exposes that same text.
 */
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public class WalkOrBusLink
    {
        public LinkType LinkType
        {
            get;
            set;
        }
        public uint LinkLength
        {
            get;
            set;
        }
        public uint LinkDuration
        {
            get;
            set;
        }
        public Point[] LinkGeom
        {
            get;
            set;
        }
        public string LinkName
        {
            get;
            set;
        }
        public GuidInfo[] GuidInfoList
        {
            get;
            set;
        }
        /// <summary>
        /// Only LinkType is set here; numbers start at zero, arrays and strings at null, and flags
        /// at false.
        /// </summary>
        public WalkOrBusLink(LinkType linkType)
        {
            LinkType = linkType;
        }
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            // GuidInfoList must be assigned before ToString or LinkInfo is used; a null list
            // throws when its Length is read.
            for (int index = 0; index < GuidInfoList.Length; index++)
            {
                strBuilder.Append(GuidInfoList[index].GuidMessage);
            }
            string guidMessage = strBuilder.ToString();
            return string.IsNullOrEmpty(guidMessage) ? "无引导提示" : guidMessage ;
        }
       
        public string LinkInfo
        {
            get
            {
                return ToString();
            }
            
        }
        public int LinkIndex
        {
            get;
            set;
        }
        public bool HasNext
        {
            get;
            set;
        }
        public bool IsLord
        {
            get;
            set;
        }
    }

    public class BLink : WalkOrBusLink
    {
        public string BusGuid
        {
            get;
            set;
        }

        public Station[] BusStations
        {
            get;
            set;
        }

        public BLink(LinkType type)
            : base(type)
        { }
    }
}
