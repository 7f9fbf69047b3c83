/*
 * Holds the Chinese texts that the views show, as static read-only properties: detail and nearby
 * page labels, exit and navigation prompts, a GPS wait notice, and the about page's labels, values
 * and link addresses. Most getters return a fixed literal, so callers can read or bind them at any
 * time without setup or call order. The version getter is the one that calls out to read its value
 * each time.
 */
namespace Rendarix.View.Common
{
    /// <summary>
    /// Fixed prompt texts returned from literals on every get, so no state is shared between
    /// callers.
    /// </summary>
    public static class AppStrings
    {
        #region 详情页面的文字
        /// <summary>
        /// 详情透视页面标题
        /// </summary>
        public static string DetailHeader
        {
            get { return "详情"; }
        }
        /// <summary>
        /// 地址文本
        /// </summary>
        public static string DetailAddressText
        {
            get { return "地址"; }
        }
        /// <summary>
        /// 电话文本
        /// </summary>
        public static string DetailTelephoneText
        {
            get { return "电话"; }
        }
        /// <summary>
        /// 周边透视页面标题
        /// </summary>
        public static string AroundHeader
        {
            get { return "周边"; }
        }
        /// <summary>
        /// 更多详情按钮文本
        /// </summary>
        public static string MoreInfoText
        {
            get { return "更多"; }
        }
        #endregion

        /// <summary>
        /// Text saying that the app version and its data do not match and that an upgrade is
        /// needed.
        /// </summary>
        public static string MustUpgrade
        {
            get { return "版本与数据不兼容，请升级后使用。"; }
        }
        public static string ExitAlertMessage
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// The exit question is carried by the caption property. The message property holds no text
        /// of its own.
        /// </summary>
        public static string ExitAlertCaption
        {
            get { return "您是否要退出应用程序."; }
        }

        #region 正常导航的提示
        /// <summary>
        /// 正常导航的提示
        /// </summary>
        public static string ExitNavigation
        {
            get { return "您是否要退出导航"; }
        }
        #endregion

        #region 模拟导航特有的提示
        /// <summary>
        /// 模拟导航特有的提示
        /// </summary>
        public static string ExitSNavigation
        {
            get { return "您是否要退出模拟导航"; }
        }
        #endregion

        #region 重复导航的时候的提示
        /// <summary>
        /// 重复导航的时候的提示
        /// </summary>
        public static string ExitCNavigation
        {
            // The \n breaks the stop-navigation prompt onto two lines.
            get { return "该操作会停止当前导航,\n是否继续?"; }
        }
        #endregion

        #region GPS定位中
        /// <summary>
        /// GPS定位中
        /// </summary>
        public static string GPSFixing
        {
            get { return "GPS定位中,请耐心等待..."; }
        }
        #endregion

        #region 关于页面（VersionPageViewModel）
        /// <summary>
        /// Label properties end with a full-width colon and pair with the value property after
        /// them, for example AboutVersionInfoKey with AboutVersionInfo and AboutCoNameKey with
        /// AboutCopyright.
        /// </summary>
        public static string AboutHeader
        {
            get { return "关于"; }
        }
        public static string SupportHeader
        {
            get { return "支持"; }
        }
        public static string AboutVersionInfoKey
        {
            get { return "版本："; }
        }
        /// <summary>
        /// Unlike the literals around it, this getter calls the manifest reader on every read, so
        /// the value is not stored here.
        /// </summary>
        public static string AboutVersionInfo
        {
            // The version the app's manifest names.
            get { return Elnodor.WindowsPhone.WMAppMainifestReader.GetVersion(); }
        }
        public static string AboutCoNameKey
        {
            get { return "版权所有："; }
        }
        public static string AboutCopyright
        {
            get { return "Copyright © 悠悠地图"; }
        }
        public static string AboutWebAdKey
        {
            get { return "官方网站："; }
        }
        public static string AboutWebAd
        {
            get { return "www.mapapp.example"; }
        }
        public static string AboutWebKey
        {
            get { return "官方微博："; }
        }
        public static string AboutWeb
        {
            get { return "@悠悠地图"; }
        }
        public static string AboutDataApplierKey
        {
            get { return "数据提供："; }
        }
        public static string AboutDataApplier
        {
            get { return "悠悠地图数据中心"; }
        }
        public static string AboutUseStatementKey
        {
            get { return "使用声明："; }
        }
        public static string AboutUseStatement
        {
            get { return "本软件提供的地图、搜索和路线信息仅供参考，请以实际情况为准。"; }
        }
        public static string ServiceAgreement
        {
            get { return "服务协议："; }
        }
        /// <summary>
        /// Each of these link texts has a matching Link property below that gives its address:
        /// PrivacyPolicy with LinkPrivacyPolicy, ServiceClause with LinkServiceClause and
        /// ServiceAegis with LinkServiceAegis.
        /// </summary>
        public static string PrivacyPolicy
        {
            get { return "隐私政策"; }
        }
        public static string AndWord
        {
            get { return "和"; }
        }
        public static string ServiceClause
        {
            get { return "服务条款"; }
        }
        public static string ServiceAegis
        {
            get { return "隐私保护"; }
        }
        public static string LinkPrivacyPolicy
        {
            get { return "http://www.mapapp.example/privacy-policy"; }
        }
        public static string LinkServiceClause
        {
            get { return "http://www.mapapp.example/service-terms"; }
        }
        public static string LinkServiceAegis
        {
            get { return "http://www.mapapp.example/privacy-protection"; }
        }
        public static string LinkUUWb
        {
            get { return "http://www.mapapp.example/weibo"; }
        }
        public static string AboutFeedBackButton
        {
            get { return "意见反馈"; }
        }
        public static string AboutCommendToFriend
        {
            get { return "推荐给好友"; }
        }
        /// <summary>
        /// The recommendation text ends with an appid query key that has no value, so the string
        /// itself carries no id.
        /// </summary>
        public static string AboutSendToFriendInfo
        {
            get { return "我正在用悠悠地图，一款免费的手机地图，用起来非常方便！向你推荐一下，下载地址 http://windowsphone.com/s?appid="; }
        }
        public static string AboutQQKey
        {
            get { return "用户QQ群："; }
        }
        public static string AboutQQInfo
        {
            get { return "00000000"; }
        }
        public static string AboutTMQQ
        {
            get { return "腾讯微博：@悠悠地图"; }
        }
        public static string AboutBusinessQQKey
        {
            get { return "商务合作QQ："; }
        }
        public static string AboutBusinessQQ
        {
            get { return "00000000"; }
        }
        public static string AboutBusinessEmailKey
        {
            get { return "商务合作邮箱："; }
        }
        public static string AboutBusinessEmail
        {
            get { return "business@mapapp.example"; }
        }
        /// <summary>
        /// Header of the recommendation section. The two titles below are its entries.
        /// </summary>
        public static string AboutCommendHeader
        {
            get { return "推荐"; }
        }
        public static string AboutCommendOneTitle
        {
            get { return "悠悠导航"; }
        }
        public static string AboutCommendTwoTitle
        {
            get { return "我爱应用"; }
        }
        public static string AboutLoveAppText
        {
            get { return "喜欢悠悠地图？欢迎给我们评分"; }
        }
        public static string AboutExpectText
        {
            get { return "更多应用，敬请期待"; }
        }
        #endregion
    }
}
