/*
 * Checks the city data as ElnodorLBS's two lookups, AdminInfo and CityCode, expose it: entries
 * found by code or name, their types, their links up to their hosts and the text forms the pages
 * show.
 */
using System.Linq;
using Elnodor.LBS;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The city lists ElnodorLBS reads from its embedded, gzip-compressed resources.
    /// </summary>
    public class AdminDataTests
    {
        [Fact]
        public void AdminInfoLoadsProvincesCitiesAndDistrictsLinkedToTheirHosts()
        {
            ProvienceItem beijing = AdminInfo.AdminList.Single(p => p.Code == "110000");
            // The 110000 entry sits in the province list but is typed City, and the first item of
            // its Cities is typed District.
            Assert.Equal(AdminItemType.City, beijing.AdminItemType);
            Assert.Equal(AdminItemType.District, beijing.Cities[0].AdminItemType);

            ProvienceItem jiangsu = AdminInfo.AdminList.Single(p => p.Name == "江苏省");
            Assert.Equal(AdminItemType.Province, jiangsu.AdminItemType);
            CityItem nanjing = jiangsu.Cities.Single(c => c.Code == "320100");
            AdminItem xuanwu = nanjing.Districts.Single(d => d.Code == "320102");
            // Assert.Same requires each Host link to be the very object found in the list above,
            // not an equal copy.
            Assert.Same(jiangsu, nanjing.Host);
            Assert.Same(nanjing, xuanwu.Host);
            Assert.Equal("xwq", xuanwu.FirstLetters);
            Assert.Equal("玄武区(江苏省南京市)", new CityInfo(xuanwu).ToString());
        }

        [Fact]
        public void CityCodeLoadsCitiesAndProvincesWithTheirCities()
        {
            CityCode.Admin beijing = CityCode.AdminList.Single(a => a.Name == "北京市");
            Assert.Equal(CityCode.AdminAreaType.City, beijing.AdminAreaType);
            Assert.Equal("110000", beijing.Code);

            var guangdong = (CityCode.Province)CityCode.AdminList.Single(a => a.Code == "440000");
            // Each city prints as name:code, and the expected list holds just these two, in this
            // order.
            Assert.Equal(new[] { "广州市:440100", "深圳市:440300" }, guangdong.Cities.Select(c => c.ToString()));
        }
    }
}
