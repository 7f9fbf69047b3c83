using System.Windows.Threading;

using Rendarix.View.Common;
using Elnodor.LBS;
using Microsoft.Xna.Framework;
using System.Device.Location;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 视图页面类
    /// </summary>
    public class ViewPageViewModel : SearchFuncViewModelEx
    {
        /// <summary>
        /// 视图页面
        /// </summary>
        public ViewPageViewModel(POIComponent poiComponent, Elnodor.LBS.BusComponentEx busComponent, Screen screen)
            : base(poiComponent, busComponent, screen)
        {

        }

        #region 属性

        /// <summary>
        /// 搜索标题文本
        /// </summary>
        public string SearchTitleText
        {
            // Every property in this class is a getter that returns a fixed literal and has no
            // setter. Bindings to them therefore never need a change notification.
            get
            {
                return "搜索";
            }
        }

        /// <summary>
        /// 公交标题文本
        /// </summary>
        public string SearchBusTitleText
        {
            get
            {
                return "查公交";
            }
        }

        /// <summary>
        /// 名称标题文本
        /// </summary>
        public string NameHeaderText
        {
            get
            {
                return "名称";
            }
        }

        /// <summary>
        /// 周边分类标题文本
        /// </summary>
        public string ClassHeaderText
        {
            get
            {
                return "周边分类";
            }
        }

        /// <summary>
        /// 公交标题文本
        /// </summary>
        public string BusHeaderText
        {
            get
            {
                return "线路";
            }
        }

        /// <summary>
        /// 名称搜索默认值文本
        /// </summary>
        public string NameSearchDefaultText
        {
            get
            {
                return "输入名称或首字母";
            }
        }

        /// <summary>
        /// 公交搜索默认值文本
        /// </summary>
        public string BusSearchDefaultText
        {
            get
            {
                return "输入要查询的公交线路";
            }
        }

        /// <summary>
        /// 分类搜索默认值文本
        /// </summary>
        public string ClassSearchDefaultText
        {
            get
            {
                return "选择您要查询的分类";
            }
        }

        /// <summary>
        /// 更多文本
        /// </summary>
        public string MoreInfoText
        {
            get
            {
                return "更多";
            }
        }

        /// <summary>
        /// 服务条款信息第一段
        /// </summary>
        public string AcceptInfoOne
        {
            get
            {
                // The first two agreement paragraphs are complete on their own.
                return "使用本服务可能会导致通过您的运营商的网络传输数据。并非所有服务都能随时可用或始终准确。您在使用本服务时应保证安全第一。使用服务时可能需要发送您的位置信息。";
            }
        }

        /// <summary>
        /// 服务条款信息第二段
        /// </summary>
        public string AcceptInfoTwo
        {
            get
            {
                return "我们可能会收集您使用手机和此服务的信息，以改进我们的产品，并为您提供更好的体验。";
            }
        }

        /// <summary>
        /// 服务条款信息第三段（第一句）
        /// </summary>
        public string AcceptInfoThree
        {
            get
            {
                // This is only the opening of the third sentence. It reads as complete only when
                // followed by ServiceClause, AndWord and PrivacyPolicy, in that order.
                return "接受即表示您已经阅读并同意接受";
            }
        }

        /// <summary>
        /// 隐私保护更多信息
        /// </summary>
        public string MorePrivacyInfo
        {
            get
            {
                return "关于隐私保护的更多信息";
            }
        }

        /// <summary>
        /// 服务条款链接文本
        /// </summary>
        public string ServiceClause
        {
            get
            {
                return "服务条款";
            }
        }

        /// <summary>
        /// 和
        /// </summary>
        public string AndWord
        {
            get
            {
                return "和";
            }
        }

        /// <summary>
        /// 隐私政策
        /// </summary>
        public string PrivacyPolicy
        {
            get
            {
                return "隐私政策";
            }
        }

        /// <summary>
        /// 接受按钮文本
        /// </summary>
        public string CommandButton
        {
            get
            {
                return "接受";
            }
        }

        /// <summary>
        /// 执行搜索图标路径
        /// </summary>
        public string PerformSearchIcon
        {
            get
            {
                // This component pack URI is resolved inside the Rendarix.View.ValdeVex assembly.
                // Renaming that assembly or moving the file out of Images/Common breaks the icon
                // without any compile error.
                return "/Rendarix.View.ValdeVex;component/Images/Common/Search.png";
            }
        }

        /// <summary>
        /// 地理位置隐私说明标题
        /// </summary>
        public string LocationPrivacyTitle
        {
            get
            {
                return "地理位置隐私说明：";
            }
        }

        /// <summary>
        /// 地理位置隐私说明信息
        /// </summary>
        public string LocationPrivacyInfo
        {
            get
            {
                // The setting named here should keep the same wording as the "我的位置" label that
                // GPSCuspLocation gives the current position.
                return "我们的程序会利用您位置数据，位置数据显示您目前所在的位置。未经您的许可，我们不会收集并共享您的位置数据。您可随时在设置中禁用”我的位置”。";
            }
        }

        #endregion
    }
}
