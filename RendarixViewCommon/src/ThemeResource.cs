namespace Rendarix.View.Common
{
    /// <summary>
    /// 资源文件
    /// </summary>
    internal static class ThemeResource
    {
        /// <summary>周边</summary>
        public const string Around = "周边";

        /// <summary>周边搜索</summary>
        public const string AroundSearch = "周边搜索";

        /// <summary>更多</summary>
        public const string More = "更多";

        /// <summary>收藏夹</summary>
        public const string CollectionPack = "收藏夹";

        /// <summary>标记点</summary>
        public const string Location = "标记点";

        /// <summary>城市选择</summary>
        public const string CitySelection = "城市选择";

        /// <summary>收藏</summary>
        public const string Collection = "收藏";

        /// <summary>名称</summary>
        public const string Name = "名称";

        /// <summary>地址</summary>
        public const string Address = "地址";

        /// <summary>类型</summary>
        public const string Type = "类型";

        /// <summary>备注</summary>
        public const string Remark = "备注";

        /// <summary>电话</summary>
        public const string Telephone = "电话";

        /// <summary>其他兴趣点</summary>
        public const string OtherInterest = "其他兴趣点";

        #region 更多

        /// <summary>保存</summary>
        public const string Save = "保存";

        /// <summary>分享</summary>
        public const string Share = "分享";

        /// <summary>关于</summary>
        public const string About = "关于";

        /// <summary>支持</summary>
        public const string Support = "支持";

        /// <summary>结果</summary>
        public const string Result = "结果";

        /// <summary>产品版本</summary>
        public const string Version = "产品版本";       
        
        /// <summary>产品版本Key</summary>
        public const string VersionKey = "1.0_D";
         
        /// <summary>版权所有</summary>
        public const string Copyright = "版权所有";         

        /// <summary>公司名称Key</summary>
        public const string CoNameKey = "示例地图科技有限公司";

        /// <summary>官方微博</summary>
        public const string Web = "新浪微博";

        /// <summary>产品宣传网站</summary>
        public const string WebAd = "产品官网";

        /// <summary>产品宣传网站Key</summary>
        public const string WebAdKey = "http://www.mapapp.example";

        /// <summary>悠悠位置服务</summary>
        public const string WebKey = "悠悠位置服务";

        /// <summary>数据提供商</summary>
        public const string DataApplier = "数据提供商"; 
        
        /// <summary>易图通科技（北京）有限公司</summary>
        public const string DataApplierKey = "易图通科技（北京）有限公司";

        /// <summary>使用声明</summary>
        public const string UseStatement = "使用声明";

        /// <summary>使用声明内容</summary>
        public const string UseStatementKey = "欢迎使用悠悠手机导航！由于交通建设的快速发展，可能会出现电子地图与实际道路交通指示不一致的情况，请按实际道路行驶。";

        /// <summary>隐私政策</summary>
        public const string PrivacyStatement = "隐私政策";

        /// <summary>服务条款</summary>
        public const string ServiceClause = "服务条款";

        /// <summary>和</summary>
        public const string And = "和";

        /// <summary>技术支持</summary>
        public const string ServiceAegis = "技术支持";

        /// <summary>技术支持Key</summary>
        public const string ServiceAegisKey = "http://www.mapapp.example/support";

        /// <summary>反馈意见</summary>
        public const string Feedback = "反馈意见";    

        /// <summary>推荐好友</summary>
        public const string CommendToFriend = "推荐好友";   

        /// <summary>QQ群</summary>
        public const string QQInfo = "QQ讨论群";

        /// <summary>QQ群Key</summary>
        public const string QQKey = "123456789";

        /// <summary>商店</summary>
        public const string Shop = "进入卖场";

        /// <summary>发现新版本</summary>
        public const string NewVersion = "发现新版本";

        /// <summary>新版本信息</summary>
        public const string NewVersionInfo = "暂无";

        /// <summary>编辑</summary>
        public const string Edit = "编辑";      
        
        /// <summary>删除</summary>
        public const string Delete = "删除";
        
        /// <summary>发送</summary>
        public const string Send = "发送";

        /// <summary>刷新</summary>
        public const string Refresh = "刷新";

        /// <summary>将在两个工作日内回复</summary>
        public const string Advise = "将在两个工作日内回复";

        /// <summary>信息提交失败</summary>
        public const string CommitFail = "信息提交失败";

        /// <summary>推荐</summary>
        public const string Commend = "推荐";

        /// <summary>期待</summary>
        public const string Expect = "敬请期待";

        /// <summary>爱应用</summary>
        public const string LoveApp = "爱应用";

        /// <summary>更多信息</summary>
        public const string MoreInfo = "更多信息";

        /// <summary>城市选择搜索框提示文字</summary>
        public const string HintCity = "输入城市名称或首字母";

        /// <summary>推荐信息</summary>
        public const string SendToFriendInfo = "嗨，推荐给你一款很棒的地图软件，悠悠地图 http://windowsphone.com/s?appId=";

        /// <summary>悠悠微博链接</summary>
        public const string UUWbLink = "http://weibo.com/mapapp";

        /// <summary>隐私政策链接</summary>
        public const string PrivacyLink = "http://www.mapapp.example/privacy-policy";

        /// <summary>服务条款链接</summary>
        public const string ServiceLink = "http://www.mapapp.example/service-terms";

        /// <summary>技术支持链接</summary>
        public const string ServiceAegisLink = "http://www.mapapp.example/support";

        #endregion

        #region PageFooter

        /// <summary>保存</summary>
        public const string SaveApp = "/Images/appbar.save.png";

        /// <summary>发送</summary>
        public const string SendApp = "/Images/appbar.send.png";

        /// <summary>刷新</summary>
        public const string RefreshApp = "/Images/appbar.refresh.png";

        /// <summary>搜索</summary>
        public const string SearchApp = "/Images/appbar.search.png";

        #endregion

        #region 统一图标

        /// <summary>周边</summary>
        public const string AroundIcon = "/Rendarix.View.Common;component/Images/Common/Around.png";

        /// <summary>小汽车</summary>
        public const string CarIcon = "/Rendarix.View.Common;component/Images/Common/Car.png";

        /// <summary>公交车</summary>
        public const string BusIcon = "/Rendarix.View.Common;component/Images/Common/Bus.png";

        /// <summary>步行图表</summary>
        public const string WalkIcon = "/Rendarix.View.Common;component/Images/Common/Walk.png";

        /// <summary>智能规划</summary>
        public const string PerformIcon = "/Rendarix.View.Common;component/Images/Common/Perform.png";

        /// <summary>编辑图标</summary>
        public const string EditIcon = "Images/Common/Edit.png";

        /// <summary>删除图标</summary>
        public const string DeleteIcon = "Images/Common/Delete.png";
        
        #endregion
    }
}
