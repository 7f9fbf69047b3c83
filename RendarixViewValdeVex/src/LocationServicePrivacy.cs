/*
 * Provides one shared instance, built once through the private constructor, that holds the title
 * and message text of a location-permission prompt; both strings can still be changed after
 * creation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Rendarix.View.ValdeVex
{
    public class LocationServicePrivacy
    {
        private LocationServicePrivacy()
        {
            Title = "是否允许悠悠地图获取并使用您的位置？";
            Message = "悠悠地图的部分功能需要使用您的位置信息才能正常工作。您可以随时在设置菜单下关闭此选项。";
        }

        public static readonly LocationServicePrivacy Instance= new LocationServicePrivacy();

        public string Title { get; set; }

        public string Message { get; set; }
    }
}
