/*
 * Holds one city search hit: an administrative code plus province, city and district names.
 * ToString joins the names into a single address string.
 */
using System.Linq;
using System.Windows;
using System.Text;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 城市搜索结果
    /// </summary>
    public class SearchCityResult
    {
        /// <summary>
        /// 行政区划编码
        /// </summary>
        public string AdminCode
        {
            get;
            set;
        }
        /// <summary>
        /// 省名
        /// </summary>
        public string ProvinceName
        {
            get;
            set;
        }
        /// <summary>
        /// 城市名
        /// </summary>
        public string CityName
        {
            get;
            set;
        }
        /// <summary>
        /// 区县名
        /// </summary>
        public string DistName
        {
            get;
            set;
        }


        /// <summary>
        /// toString方法名
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Names are joined without separators, and any level equal to a higher level is
            // skipped. For example, province A, city A and district B give "AB". A null name
            // appends nothing.
            StringBuilder address = new StringBuilder();
            address.Append(this.ProvinceName);
            if (ProvinceName != this.CityName)
            {
                address.Append(this.CityName);
            }
            if (CityName != this.DistName && ProvinceName != this.DistName)
            {
                address.Append(this.DistName);
            }
            return address.ToString();
        }
    }
}
