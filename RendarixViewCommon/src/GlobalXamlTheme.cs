/*
 * Gives XAML a single binding source for look-and-feel values. Theme properties forward on each
 * read to one XamlTheme instance held by this object. Global brushes are built once in field
 * initializers and the same instances are returned every time. Labels and image paths are fixed
 * strings. Nothing raises change notifications, so bound values refresh only when a binding
 * re-reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 用于XamlTheme到XAML页面的绑定映射
    /// </summary>
    public class GlobalXamlTheme
    {
        #region 以下为XamlTheme类属性

        /// <summary>
        /// Each property in this region reads the current value from the Theme instance on every
        /// get, so whatever XamlTheme returns at that moment is passed through unchanged.
        /// </summary>
        public double PhoneFontSizeSmall
        {
            get { return Theme.PhoneFontSizeSmall; }
        }

        public double PhoneFontSizeNormal
        {
            get { return Theme.PhoneFontSizeNormal; }
        }

        public double PhoneFontSizeMedium
        {
            get { return Theme.PhoneFontSizeMedium; }
        }

        public double PhoneFontSizeMediumLarge
        {
            get { return Theme.PhoneFontSizeMediumLarge; }
        }

        public double PhoneFontSizeLarge
        {
            get { return Theme.PhoneFontSizeLarge; }
        }

        public double PhoneFontSizeExtraLarge
        {
            get { return Theme.PhoneFontSizeExtraLarge; }
        }

        public double PhoneFontSizeExtraExtraLarge
        {
            get { return Theme.PhoneFontSizeExtraExtraLarge; }
        }

        public double PhoneFontSizeHuge
        {
            get { return Theme.PhoneFontSizeHuge; }
        }

        public Color PhoneContrastForegroundColor
        {
            get { return Theme.PhoneContrastForegroundColor; }
        }

        public Color PhoneContrastBackgroundColor
        {
            get { return Theme.PhoneContrastBackgroundColor; }
        }

        public SolidColorBrush PhoneContrastForegroundBrush
        {
            get { return Theme.PhoneContrastForegroundBrush; }
        }

        public SolidColorBrush PhoneContrastBackgroundBrush
        {
            get { return Theme.PhoneContrastBackgroundBrush; }
        }

        public Color PhoneAccentColor
        {
            get { return Theme.PhoneAccentColor; }
        }

        public SolidColorBrush PhoneAccentBrush
        {
            get { return Theme.PhoneAccentBrush; }
        }

        public Color PhoneSubtleColor
        {
            get { return Theme.PhoneSubtleColor; }
        }

        public SolidColorBrush PhoneSubtleBrush
        {
            get { return Theme.PhoneSubtleBrush; }
        }

        public SolidColorBrush PhoneTransparentBrush
        {
            get { return Theme.PhoneTransparentBrush; }
        }

        public Visibility PhoneDarkThemeVisibility
        {
            get { return Theme.PhoneDarkThemeVisibility; }
        }

        public Visibility PhoneLightThemeVisibility
        {
            get { return Theme.PhoneLightThemeVisibility; }
        }

        public Style BorderTextBlockStyle
        {
            get { return Theme.BorderTextBlockStyle; }
        }

        public Style PhoneTextBlockStyle
        {
            get { return Theme.PhoneTextBlockStyle; }
        }

        #endregion

        #region 以下为全局属性

        /// <summary>
        /// Returns the shared opaque black brush; ForegroundBrush returns the shared white one.
        /// </summary>
        public SolidColorBrush BackgroundBrush          // 背景
        {
            get { return _blackBrush; }
        }

        public SolidColorBrush ForegroundBrush          // 前景
        {
            get { return _whiteBrush; }
        }

        public SolidColorBrush SubtleBrush              // 暗背景
        {
            get { return _SubtleBrush; }
        }

        public SolidColorBrush AppBarLightBrush         // 菜单背景淡
        {
            get { return _AppBarLightBrush; }
        }

        public Color AppBarColor                        // 菜单背景
        {
            get { return _AppBarColor; }
        }

        public SolidColorBrush AppBarBrush              // 菜单背景
        {
            get { return _AppBarBrush; }
        }

        /// <summary>
        /// Builds a new brush on every read from the accent color with its alpha halved. The cast
        /// truncates, so accent alpha 255 gives 127 (255 * 0.5 = 127.5).
        /// </summary>
        public SolidColorBrush PhoneFeedBackBrush       // 反馈亮色
        {
            get 
            {
                Color tmpc = PhoneAccentColor;
                return new SolidColorBrush(Color.FromArgb((byte)(tmpc.A * 0.5), PhoneAccentColor.R, PhoneAccentColor.G, PhoneAccentColor.B));
            }
        }

        public SolidColorBrush HintBrush                // 背景暗色
        {
            get { return _HintBrush; }
        }
        #endregion

        #region 模板

        /// <summary>
        /// Control templates, forwarded from Theme on each read like the theme properties above.
        /// </summary>
        public Style CustomButtonStyle                  // 按钮模板
        {
            get { return Theme.CustomButtonStyle; }
        }
        public Style CustomPhoneCheckBoxStyle           // 复选框模板
        {
            get { return Theme.CustomPhoneCheckBoxStyle; }
        }
        public Style CustomScrollViewerStyle            // 滚动条模板
        {
            get { return Theme.CustomScrollViewerStyle; }
        }
        public Style CustomTextBoxStyle                 // 文本框模板
        {
            get { return Theme.CustomTextBoxStyle; }
        }
        public Style CustomListBoxStyle                 // 列表框模板
        {
            get { return Theme.CustomListBoxStyle; }
        }

        #endregion 

        #region 字符串

        /// <summary>
        /// Fixed Chinese labels, returned as constants.
        /// </summary>
        public string MoreText
        {
            get { return "更多"; }
        }

        public string ResultHeaderText
        {
            get { return "结果"; }
        }

        public string AroundHeaderText
        {
            get { return "周边搜索"; }
        }

        public string ShareHeaderText
        {
            get { return "分享"; }
        }

        public string MoreInfoText
        {
            get { return "更多信息"; }
        }

        public string Delete
        {
            get { return "删除"; }
        }

        public string Edit
        {
            get { return "编辑"; }
        }
        #endregion

        #region 图片资源 ImageSource

        /// <summary>
        /// This path carries the library's assembly component prefix, so it points into this
        /// library's resources.
        /// </summary>
        public string AroundHeaderIcon
        {
            get { return "/Rendarix.View.Common;component/Images/Common/Around.png"; }
        }

        public string CarIcon
        {
            get { return "/Rendarix.View.Common;component/Images/Common/Car.png"; }
        }
        public string BusIcon
        {
            get { return "/Rendarix.View.Common;component/Images/Common/Bus.png"; }
        }
        public string WalkIcon
        {
            get { return "/Rendarix.View.Common;component/Images/Common/Walk.png"; }
        }

        public string EditIcon
        {
            // EditIcon and DeleteIcon, unlike the others, carry no assembly component prefix, so
            // they resolve against the application rather than this library.
            get { return "Images/Common/Edit.png"; }
        }

        public string DeleteIcon
        {
            get { return "Images/Common/Delete.png"; }
        }

        public string PerformIcon
        {
            get { return "/Rendarix.View.Common;component/Images/Common/Perform.png"; }
        }

        #endregion

        /// <summary>
        /// Created with each GlobalXamlTheme object; every forwarding property reads from this one
        /// instance.
        /// </summary>
        private XamlTheme Theme = new XamlTheme();

        private SolidColorBrush _transparentBrush = new SolidColorBrush(Colors.Transparent);
        private SolidColorBrush _blackBrush = new SolidColorBrush(Colors.Black);
        private SolidColorBrush _whiteBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Opaque mid grey with all channels at 148.
        /// </summary>
        private SolidColorBrush _SubtleBrush = new SolidColorBrush(new Color() {G=148,R=148,B=148, A=255 });
        private SolidColorBrush _AppBarLightBrush = new SolidColorBrush(new Color() {R=222,G=222,B=222, A=255  });
        /// <summary>
        /// AppBarColor and AppBarBrush share the opaque 33,33,33 grey that PackAwayPage also
        /// assigns to its application bar background.
        /// </summary>
        private Color _AppBarColor = new Color() {G = 33,R=33,B=33,A=255 };
        private SolidColorBrush _AppBarBrush = new SolidColorBrush(new Color() {G=33,R=33,B=33, A=255  });
        /// <summary>
        /// Alpha 191 of 255 makes this grey about 75% opaque.
        /// </summary>
        private SolidColorBrush _HintBrush = new SolidColorBrush(new Color() {R=191,G=191,B=191,A=191  });
    }
}
