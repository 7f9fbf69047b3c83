/*
 * Loads a gzip-compressed, UTF-16 key/value text resource once, in the static constructor, and
 * turns it into a flat list of administrative areas. Each parsed group is classified only by its
 * entry count: two entries become a City, and three become a Province whose nested groups are
 * converted through the same ConvertToCity routine. Admin is the shared base, and AdminAreaType
 * lets callers tell the two kinds apart without a type test. All work runs on first use of
 * CityCode, so any format error surfaces as a TypeInitializationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

using Elnodor.WindowsPhone.Compression;
using Elnodor.WindowsPhone.Text.JS;

namespace Elnodor.LBS
{
    /// <summary>
    /// 行政编码
    /// </summary>
    public static class CityCode
    {
        /// <summary>
        /// Filled only by the static constructor, in resource order, with City and Province entries
        /// mixed at the top level; readonly fixes the reference, not the list contents.
        /// </summary>
        public static readonly IList<Admin> AdminList;

        static CityCode()
        {
            AdminList = new List<Admin>();

            using( Stream raw = Application.GetResourceStream(new Uri("/Elnodor.LBS.Search;component/ResourceFiles/city_code.gz",
                UriKind.Relative)).Stream )
            {
                using ( GZipInputStream gzip = new GZipInputStream( raw ) )
                {
                    // Encoding.Unicode reads the decompressed bytes as UTF-16 little-endian text.
                    using ( StreamReader reader = new StreamReader( gzip, Encoding.Unicode ) )
                    {
                        String js = reader.ReadToEnd();
                        // Parse cursor passed by ref, starting at the first character.
                        Int32 pos = 0;
                        List<KeyValueGroup> list = JS.ParseKeyValueList(js.ToCharArray(), ref pos);
                        foreach ( KeyValueGroup group in list )
                        {
                            // The kind is chosen by entry count, not by key names, e.g. a group
                            // with name, admin_code and cities (3 entries) becomes a Province.
                            switch ( group.Count )
                            {
                                case 2:
                                    AdminList.Add( ConvertToCity( group ) );
                                    break;
                                case 3:
                                    AdminList.Add( ConverToProvince( group ) );
                                    break;
                                default:
                                    // Any other count throws, and because this runs inside a
                                    // static constructor, every later use of CityCode fails too.
                                    throw new NotImplementedException();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only the keys name and admin_code, and any other key throws. If name is not a
        /// TextValue or admin_code is not a NumberValue, the as-cast yields null and the .Value
        /// access throws. A repeated key overwrites the earlier value.
        /// </summary>
        private static City ConvertToCity(KeyValueGroup group)
        {
            City city = new City();

            foreach ( KeyValue item in group )
            {
                switch ( item.Key )
                {
                    case "name":
                        city.Name = ( item as TextValue ).Value;
                        break;
                    case "admin_code":
                        city.Code = ( item as NumberValue ).Value.ToString();
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            return city;
        }
        /// <summary>
        /// Same key handling as ConvertToCity plus a cities key, whose groups are converted one by
        /// one and appended to Cities in source order.
        /// </summary>
        private static Province ConverToProvince(KeyValueGroup group)
        {
            Province province = new Province();

            foreach ( KeyValue item in group )
            {
                switch ( item.Key )
                {
                    case "name":
                        province.Name = (item as TextValue).Value;
                        break;
                    case "admin_code":
                        province.Code = (item as NumberValue).Value.ToString();
                        break;
                    case "cities":
                        GroupListValue cities = item as GroupListValue;
                        foreach (KeyValueGroup subitem in cities.Value)
                        {
                            province.Cities.Add(ConvertToCity(subitem));
                        }
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }


            return province;
        }

        /// <summary>
        /// 行政区域
        /// </summary>
        public abstract class Admin
        {
            public string Name { get; set; }
            public string Code { get; set; }

            /// <summary>
            /// Lets callers branch on area kind; each subclass returns its own constant.
            /// </summary>
            public abstract AdminAreaType AdminAreaType { get; }
        }

        /// <summary>
        /// 省
        /// </summary>
        public sealed class Province : Admin
        {
            public IList<City> Cities = new List<City>();

            public override string ToString()
            {
                // Gives Name:Code:city=N, with N the number of cities, e.g. a province with three
                // cities ends in :city=3.
                return string.Format("{0}:{1}:city={2}", this.Name, this.Code, this.Cities.Count);
            }

            public override AdminAreaType AdminAreaType
            {
                get { return AdminAreaType.Province; }
            }
        }

        /// <summary>
        /// 城市
        /// </summary>
        public sealed class City : Admin
        {
            public override string ToString()
            {
                return string.Format("{0}:{1}", this.Name, this.Code);
            }

            public override AdminAreaType AdminAreaType
            {
                get { return AdminAreaType.City; }
            }
        }

        public enum AdminAreaType
        {
            City,
            Province
        }
    }
}
