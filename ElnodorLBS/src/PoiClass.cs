namespace Elnodor.LBS
{
    /// <summary>
    /// POI类型。
    /// </summary>
    public enum POIType : ushort
    {
        /// <summary>
        /// 1.餐饮
        /// </summary>
        餐饮 = 4096,
        /// <summary>
        /// 餐厅
        /// </summary>
        餐厅 = 4224,
        /// <summary>
        /// 快餐
        /// </summary>
        快餐 = 4352,
        /// <summary>
        /// 茶楼咖啡馆
        /// </summary>
        茶楼咖啡 = 4480,
        /// <summary>
        /// 酒吧
        /// </summary>
        酒吧 = 4608,
        /// <summary>
        /// 2.娱乐
        /// </summary>
        娱乐 = 8192,
        /// <summary>
        /// 广场
        /// </summary>
        广场 = 8320,
        /// <summary>
        /// 公园
        /// </summary>
        公园 = 8448,
        /// <summary>
        /// 游乐园
        /// </summary>
        游乐园 = 8576,
        /// <summary>
        /// 动植物园
        /// </summary>
        动植物园 = 8704,
        /// <summary>
        /// 水族馆
        /// </summary>
        水族馆 = 8832,
        /// <summary>
        /// 影剧院
        /// </summary>
        影剧院 = 9088,
        /// <summary>
        /// 娱乐城
        /// </summary>
        娱乐城 = 9216,
        /// <summary>
        /// 游艺厅
        /// </summary>
        游艺厅 = 9344,
        /// <summary>
        /// 其他娱乐
        /// </summary>
        其他娱乐 = 12160,
        /// <summary>
        /// 3.汽车
        /// </summary>
        汽车 = 12288,
        /// <summary>
        /// 加油站
        /// </summary>
        加油站 = 12416,
        /// <summary>
        /// 加电站
        /// </summary>
        加电站 = 12432,
        /// <summary>
        /// 停车场
        /// </summary>
        停车场 = 12544,
        /// <summary>
        /// 汽车服务
        /// </summary>
        汽车服务 = 12672,
        /// <summary>
        /// 4.交通
        /// </summary>
        交通 = 16384,
        /// <summary>
        /// 机场
        /// </summary>
        机场 = 16512,
        /// <summary>
        /// 火车站
        /// </summary>
        火车站 = 16768,
        /// <summary>
        /// 城铁站
        /// </summary>
        城铁站 = 16896,
        /// <summary>
        /// 汽车站
        /// </summary>
        汽车站 = 17024,
        /// <summary>
        /// 公交车站
        /// </summary>
        公交车站 = 17152,
        /// <summary>
        /// 码头
        /// </summary>
        码头 = 17664,
        /// <summary>
        /// 服务区
        /// </summary>
        服务区 = 18048,
        /// <summary>
        /// 收费站
        /// </summary>
        收费站 = 18176,
        /// <summary>
        /// 售票处
        /// </summary>
        售票处 = 18304,
        /// <summary>
        /// 高速出入口
        /// </summary>
        高速出入口 = 18432,
        /// <summary>
        /// 公路服务站
        /// </summary>
        公路服务站 = 18560,
        /// <summary>
        /// 地铁出入口
        /// </summary>
        地铁出入口 = 18688,
        /// <summary>
        /// 5.旅游住宿
        /// </summary>
        旅游住宿 = 20480,
        /// <summary>
        /// 宾馆酒店
        /// </summary>
        宾馆酒店 = 20608,
        /// <summary>
        /// 五星级酒店
        /// </summary>
        五星级酒店 = 20609,
        /// <summary>
        /// 四星级酒店
        /// </summary>
        四星级酒店 = 20610,
        /// <summary>
        /// 三星级酒店
        /// </summary>
        三星级酒店 = 20611,
        /// <summary>
        /// 连锁酒店
        /// </summary>
        连锁酒店 = 20612,
        /// <summary>
        /// 其他酒店
        /// </summary>
        其他酒店 = 20623,
        /// <summary>
        /// 度假村
        /// </summary>
        度假村 = 20864,
        /// <summary>
        /// 景点
        /// </summary>
        景点 = 20992,
        /// <summary>
        /// 旅行社
        /// </summary>
        旅行社 = 21120,
        /// <summary>
        /// 6.购物
        /// </summary>
        购物 = 24576,
        /// <summary>
        /// 综合商场
        /// </summary>
        综合商场 = 24704,
        /// <summary>
        /// 专营店
        /// </summary>
        专营店 = 24832,
        /// <summary>
        /// 超市
        /// </summary>
        超市 = 24960,
        /// <summary>
        /// 便利店
        /// </summary>
        便利店 = 25088,
        /// <summary>
        /// 7.生活服务
        /// </summary>
        生活服务 = 28672,
        /// <summary>
        /// 银行
        /// </summary>
        银行 = 28800,
        /// <summary>
        /// ATM
        /// </summary>
        ATM = 28928,
        /// <summary>
        /// 电信
        /// </summary>
        电信 = 29056,
        /// <summary>
        /// 邮局
        /// </summary>
        邮局 = 29184,
        /// <summary>
        /// 证券
        /// </summary>
        证券 = 29312,
        /// <summary>
        /// 保险
        /// </summary>
        保险 = 29440,
        /// <summary>
        /// 美容美发
        /// </summary>
        美容美发 = 30720,
        /// <summary>
        /// 洗浴
        /// </summary>
        洗浴 = 30848,
        /// <summary>
        /// 影楼彩扩
        /// </summary>
        影楼彩扩 = 30976,
        /// <summary>
        /// 物流快递
        /// </summary>
        物流快递 = 31104,
        /// <summary>
        /// 投资公司
        /// </summary>
        投资公司 = 31232,
        /// <summary>
        /// 中介
        /// </summary>
        中介 = 31360,
        /// <summary>
        /// 家政搬家
        /// </summary>
        家政搬家 = 31488,
        /// <summary>
        /// 装潢广告
        /// </summary>
        装潢广告 = 31616,
        /// <summary>
        /// 其它服务
        /// </summary>
        其他服务 = 32640,
        /// <summary>
        /// 8.运动
        /// </summary>
        运动 = 32768,
        /// <summary>
        /// 运动场馆
        /// </summary>
        运动场馆 = 32896,
        /// <summary>
        /// 健身中心
        /// </summary>
        健身中心 = 33024,
        /// <summary>
        /// 高尔夫
        /// </summary>
        高尔夫 = 33152,
        /// <summary>
        /// 9.医疗
        /// </summary>
        医疗 = 36864,
        /// <summary>
        /// 医院
        /// </summary>
        医院 = 36992,
        /// <summary>
        /// 诊所
        /// </summary>
        诊所 = 37120,
        /// <summary>
        /// 药店
        /// </summary>
        药店 = 37248,
        /// <summary>
        /// 宠物医院
        /// </summary>
        宠物医院 = 37376,
        /// <summary>
        /// 防疫站
        /// </summary>
        防疫站 = 37504,
        /// <summary>
        /// 血液中心
        /// </summary>
        血液中心 = 37760,
        /// <summary>
        /// 10.科教文化
        /// </summary>
        科教文化 = 40960,
        /// <summary>
        /// 科研机构
        /// </summary>
        科研机构 = 41088,
        /// <summary>
        /// 大学
        /// </summary>
        大学 = 41216,
        /// <summary>
        /// 中学
        /// </summary>
        中学 = 41344,
        /// <summary>
        /// 小学
        /// </summary>
        小学 = 41472,
        /// <summary>
        /// 幼儿园
        /// </summary>
        幼儿园 = 41600,
        /// <summary>
        /// 职业学校
        /// </summary>
        职业学校 = 41730,
        /// <summary>
        /// 特殊学校
        /// </summary>
        特殊学校 = 41856,
        /// <summary>
        /// 博物馆
        /// </summary>
        博物馆 = 42240,
        /// <summary>
        /// 图书馆
        /// </summary>
        图书馆 = 42368,
        /// <summary>
        /// 文化广场
        /// </summary>
        文化广场 = 42496,
        /// <summary>
        /// 宗教
        /// </summary>
        宗教 = 42880,
        /// <summary>
        /// 出版社
        /// </summary>
        出版社 = 43008,
        /// <summary>
        /// 电视台
        /// </summary>
        电视台 = 43136,
        /// <summary>
        /// 11.公共
        /// </summary>
        公共 = 45056,
        /// <summary>
        /// 政府机关
        /// </summary>
        政府机关 = 45184,
        /// <summary>
        /// 公安机关
        /// </summary>
        公安机关 = 45312,
        /// <summary>
        /// 司法机关
        /// </summary>
        司法机关 = 45440,
        /// <summary>
        /// 涉外机构
        /// </summary>
        涉外机构 = 45568,
        /// <summary>
        /// 驻地机构
        /// </summary>
        驻地机构 = 45696,
        /// <summary>
        /// 社会团体
        /// </summary>
        社会团体 = 45824,
        /// <summary>
        /// 福利院
        /// </summary>
        福利院 = 46976,
        /// <summary>
        /// 事务所
        /// </summary>
        事务所 = 47104,
        /// <summary>
        /// 公共厕所
        /// </summary>
        公共厕所 = 47232,
        /// <summary>
        /// 殡仪馆
        /// </summary>
        殡仪馆 = 47360,
        /// <summary>
        /// 行政中心
        /// </summary>
        行政中心 = 49024,
        /// <summary>
        /// 敏感岛屿
        /// </summary>
        敏感岛屿 = 49025,
        /// <summary>
        /// 国首都
        /// </summary>
        首都 = 49026,
        /// <summary>
        /// 省直辖市
        /// </summary>
        省直辖市 = 49027,
        /// <summary>
        /// 省会
        /// </summary>
        省会 = 49028,
        /// <summary>
        /// 市
        /// </summary>
        市 = 49029,
        /// <summary>
        /// 区县
        /// </summary>
        区县 = 49030,
        /// <summary>
        /// 乡镇
        /// </summary>
        乡镇 = 49031,
        /// <summary>
        /// 村庄
        /// </summary>
        村 = 49032,
        /// <summary>
        /// 特别行政区
        /// </summary>
        特别行政区 = 49033,
        /// <summary>
        /// 国家
        /// </summary>
        国家 = 49040,
        /// <summary>
        /// 其他
        /// </summary>
        其他 = 49152,
        /// <summary>
        /// 公司
        /// </summary>
        公司 = 49536,
        /// <summary>
        /// 企业
        /// </summary>
        企业 = 49664,
        /// <summary>
        /// 小区
        /// </summary>
        小区 = 49792,
        /// <summary>
        /// 大厦
        /// </summary>
        大厦 = 49920,
        /// <summary>
        /// 地标
        /// </summary>
        地标 = 50176,
        /// <summary>
        /// 立交桥
        /// </summary>
        立交桥 = 50304,
        /// <summary>
        /// 山脉
        /// </summary>
        山脉 = 50432,
        /// <summary>
        /// 路线编号
        /// </summary>
        路线编号 = 50688,
        /// <summary>
        /// 国道编号
        /// </summary>
        国道编号 = 50816,
        /// <summary>
        /// 省道编号
        /// </summary>
        省道编号 = 50944,
        /// <summary>
        /// 县道编号
        /// </summary>
        县道编号 = 51072,
    }

    /// <summary>
    /// 行政区树类型。
    /// </summary>
    public enum AdminItemType : byte
    {
        /// <summary>
        /// 区县。
        /// </summary>
        District = 0,
        /// <summary>
        /// 市。
        /// </summary>
        City = 1,
        /// <summary>
        /// 省。
        /// </summary>
        Province = 2,
    }

    /// <summary>
    /// POI类型查询类别。
    /// </summary>
    public enum ClassType : int
    {
        /// <summary>
        /// 1.餐饮
        /// </summary>
        餐饮     = 0x1000,
        /// <summary>
        /// 5.购物
        /// </summary>
        超市     = 0x6180,
        /// <summary>
        /// 2.娱乐
        /// </summary>
        娱乐     = 0x2000,
        /// <summary>
        /// 5.旅游住宿
        /// </summary>
        宾馆     = 0x5080,
        /// <summary>
        /// 3.服务站(加油站)
        /// </summary>
        加油站   = 0x3080,
        /// <summary>
        /// 3.汽车（停车场）
        /// </summary>
        停车场   = 0x3100,
        /// <summary>
        /// 7.生活服务（银行）
        /// </summary>
        银行     = 0x7080,
        /// <summary>
        /// 7.生活服务（ATM）
        /// </summary>
        ATM      = 0x7100,
        /// <summary>
        /// 9.医疗
        /// </summary>
        医疗     = 0x9000,
        /// <summary>
        /// 公共（公共厕所）
        /// </summary>
        公厕     = 0xB880,
        /// <summary>
        /// 其他
        /// </summary>
        其他分类 = -1
    }

    /// <summary>
    /// POI的查询类型。
    /// </summary>
    public enum POISearchType:byte
    {
        /// <summary>
        /// 名称搜索。
        /// </summary>
        名称搜索 = 1,
        /// <summary>
        /// 周边搜索（需要指定中心点）。
        /// </summary>
        周边搜索 = 2
    }
}
