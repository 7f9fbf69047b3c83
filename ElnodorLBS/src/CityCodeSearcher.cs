/*
 * Resolves a longitude and latitude to an administrative entry by sending them through
 * SearchCityProtocol and matching the returned admin code against AdminInfo.AdminList. The first
 * two digits of the code plus "0000" select a top-level entry. A province-type entry is then
 * searched for the exact city code, while a city-type entry is returned directly. The callback
 * gets null when nothing matches, and is not called at all when the request does not succeed.
 */
using System;
using Elnodor.LBS.View;

namespace Elnodor.LBS
{
    public class CityCodeSearcher
    {
        SearchCityProtocol m_protocol;

        public CityCodeSearcher(string domain, ushort port)
        {
            m_protocol = new SearchCityProtocol(domain, port);
        }

        public void AsyncSearch(int longitude, int latitude, Action<AdminItem> callback)
        {
            //长，宽
            SearchCityProtocol.Args args = new SearchCityProtocol.Args()
            {
                Longitude = longitude, 
                Latitude = latitude
            };

            m_protocol.AsyncRequest(args, (s, r)=>
                {
                    if(r.ResultType != Elnodor.WindowsPhone.Net.ProtocolResultType.Success)
                    {
                        // On any non-success result the method returns without calling callback,
                        // so a caller waiting on it gets no answer.
                        return;
                    }

                    SearchCityResult finalResult = r.Content;

                    // Example: an AdminCode of "440300" gives "440000", the code of the enclosing
                    // top-level entry; AdminCode must have at least two characters.
                    string adminItem = finalResult.AdminCode.Substring(0, 2) + "0000";
                    foreach (ProvienceItem item in AdminInfo.AdminList)
                    {
                        if (item.Code == adminItem)
                        {
                            switch (item.AdminItemType)
                            {
                                case AdminItemType.Province:
                                    {
                                        foreach (CityItem cityItem in item.Cities)
                                        {
                                            if (cityItem.Code == finalResult.AdminCode)
                                            {
                                                callback(cityItem);
                                                return;
                                            }
                                        }
                                    }
                                    // If no city in this province matches, the loop goes on over
                                    // the remaining top-level entries and, failing those, ends in
                                    // the null callback.
                                    break;
                                case AdminItemType.City:
                                    {
                                        // A city-type top-level entry is returned on the prefix
                                        // match alone, without comparing the full code.
                                        callback(item);
                                        return;
                                    }
                            }
                        }
                    }
                    callback(null);
                });
        }
    }
}
