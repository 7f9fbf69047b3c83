/*
 * Holds one point of interest: identifier, type, name, integer longitude and latitude, address,
 * postcode, distance and phone number, plus a flag for whether details can be fetched. Each setter
 * assigns only when the value differs. No change event is raised, so the outcome is the same as a
 * plain assignment. ToString writes every field on one line ending in CRLF.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public class POI
    {
        string m_id;
        public string ID
        {
            get { return m_id; }
            set
            {
                if(m_id != value)
                {
                    m_id = value;
                }
            }
        }

        string m_poiType;
        public string PoiType
        {
            get { return m_poiType; }
            set
            {
                if(m_poiType != value)
                {
                    m_poiType = value;
                }
            }
        }

        string m_poiName;
        public string PoiName
        {
            get { return m_poiName; }
            set
            {
                if(m_poiName != value)
                {
                    m_poiName = value;
                }
            }
        }

        /// <summary>
        /// Stored as an int with no scaling here, so its unit is whatever the code filling it uses.
        /// </summary>
        int m_poiLong;
        public int PoiLong
        {
            get { return m_poiLong; }
            set
            {
                if(m_poiLong != value)
                {
                    m_poiLong = value;
                }
            }
        }

        int m_poiLat;
        public int PoiLat
        {
            get { return m_poiLat; }
            set
            {
                if(m_poiLat != value)
                {
                    m_poiLat = value;
                }
            }
        }

        string m_poiAddress;
        public string PoiAddress
        {
            get { return m_poiAddress; }
            set
            {
                if(m_poiAddress != value)
                {
                    m_poiAddress = value;
                }
            }
        }

        string m_poiPostCode;
        public string PoiPostCode
        {
            get { return m_poiPostCode; }
            set
            {
                if(m_poiPostCode != value)
                {
                    m_poiPostCode = value;
                }
            }
        }

        /// <summary>
        /// Kept as given; nothing here computes it from the coordinates.
        /// </summary>
        int m_poiDistance;
        public int PoiDistance
        {
            get { return m_poiDistance; }
            set
            {
                if(m_poiDistance != value)
                {
                    m_poiDistance = value;
                }
            }
        }

        string m_poiTeleNumber;
        public string PoiTeleNumber
        {
            get { return m_poiTeleNumber; }
            set
            {
                if(m_poiTeleNumber != value)
                {
                    m_poiTeleNumber = value;
                }
            }
        }

        // 标志位，判断当前POI是否可以获取详情信息
        public bool HasDetail { get; set; }

        public POI()
        {
            // New instances assume details can be fetched until the flag is set to false.
            HasDetail = true;
        }

        public override string ToString()
        {
            // Null strings format as empty text, so a partly filled POI still prints.
            return string.Format("ID {0} Type {1} Name {2} Long {3} Lat {4} Address {5} PostCode {6} Distance {7} TeleNumber {8}\r\n",
                ID, PoiType, PoiName, PoiLong, PoiLat, PoiAddress, PoiPostCode, PoiDistance, PoiTeleNumber);
        }
    }
}
