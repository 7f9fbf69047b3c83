/*
 * Builds a province, city and district hierarchy once, when AdminInfo is first used. The static
 * constructor decompresses a gzip JSON resource and deserializes it into an array of
 * ProvienceItem. It then sets each city's and each district's Host to its parent, so lookups can
 * walk upward from any level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Windows;
using Elnodor.WindowsPhone.Compression;

namespace Elnodor.LBS
{
    ///<summary>
    ///省
    ///</summary>
    public class AdminInfo
    {
        //行政区划列表
        public static readonly IList<ProvienceItem> AdminList;
        /// <summary>
        /// Used only by the static constructor; the resource must hold a JSON array at its top
        /// level to match ProvienceItem[].
        /// </summary>
        static private readonly DataContractJsonSerializer m_jsonSerializer=new DataContractJsonSerializer(typeof(ProvienceItem[]));
        static AdminInfo()
        {
            AdminList = new List<ProvienceItem>();

            using (Stream fileStream = Application.GetResourceStream(
                new Uri("/Elnodor.LBS.Search;component/ResourceFiles/addressCode.gzip", UriKind.Relative)).Stream)
            {
                // The resource stream is decompressed before it is deserialized, and both streams
                // are disposed when their using blocks end.
                using (var sourceStream = new GZipInputStream(fileStream))
                    AdminList = new List<ProvienceItem>( m_jsonSerializer.ReadObject(sourceStream) as ProvienceItem[]);
            }
            if (AdminList!=null)
            {
                foreach (var provience in AdminList)
                {
                    if (provience.Cities!=null)
                    {
                        foreach (var c in provience.Cities)
                        {
                            c.Host = provience;
                            if (c.Districts!=null)
                            {
                                foreach (var d in c.Districts)
                                {
                                    d.Host = c;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
