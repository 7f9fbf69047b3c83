/*
 * Builds a displayable city entry from an administrative item, copying its name, code, initials
 * and type. For districts and cities it also fills FullName from the items above it. ToString
 * shows the name alone, or the name followed by FullName in brackets.
 */
using Elnodor.WindowsPhone;

namespace Elnodor.LBS
{
    public class CityInfo
    {
        public string FullName{ get; set; }
        public string Name{ get; set; }
        public string Code { get; set; }
        public string FirstLetters{ get; set; }
        public AdminItemType AdminItemType { get; set; }

        public CityInfo()
        {

        }

        public CityInfo(AdminItem item)
        {
            // Province items and any other type copy nothing, so every property keeps its default.
            switch(item.AdminItemType)
            {
                case AdminItemType.District:
                    CopyCityInfo(item);
                    AdminItem host = item.Host;
                    // District items need a non-null Host, since its name is read without a check.
                    string hostName = item.Host.Name;
                    if (host.Host == null)
                    {
                        FullName = hostName;
                    }
                    else
                    {
                        // The names are joined with no separator, grandparent first: a grandparent
                        // named P and a host named C give FullName "PC".
                        FullName = host.Host.Name + hostName;
                    }
                    break;
                case AdminItemType.City:
                    CopyCityInfo(item);
                    if (item.Host != null)
                    {
                        FullName = item.Host.Name;
                    }
                    break;
                case AdminItemType.Province:
                default:
                    break;
            }
        }

        private void CopyCityInfo(AdminItem item)
        {
            Name      = item.Name;
            FirstLetters = item.FirstLetters;
            Code      = item.Code;
            AdminItemType = item.AdminItemType;
        }

        public override string ToString()
        {
            if(string.IsNullOrEmpty(FullName))
            {
                return Name;
            }
            return string.Format("{0}({1})", Name, FullName);
        }
    }
}
