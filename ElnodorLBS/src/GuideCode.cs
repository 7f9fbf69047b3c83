/*
 * Enumerations for route guidance (turn codes, electronic-eye kinds, voice, facility, enlarged-map
 * and warning states, compass directions, route preference, link and point kinds) and an interface
 * for a named point that raises change events. Many members have explicit values with gaps, and
 * the rest count up from 0 in order. Reordering or inserting members changes what each integer
 * means.
 */
using System;
using System.Runtime.CompilerServices;
namespace Elnodor.LBS
{
    /// <summary>
    /// The values have gaps (9, 10, 12 and 14 are unused), so a value cast from a number may match
    /// no name.
    /// </summary>
    public enum EEyeEEyeType : int
	{
		RG_EEYE_TYPE_BREAK_LIGHT = 1,
		RG_EEYE_TYPE_BREAK_LIGHT_UNDER_BRIDGE = 2,
		RG_EEYE_TYPE_BREAK_LIGHT_SUB_LANE = 3,
		RG_EEYE_TYPE_CHECK_SPEED_FIXED = 4,
		RG_EEYE_TYPE_CHECK_SPEED_SUB_LANE = 5,
		RG_EEYE_TYPE_CHECK_SPEED_OVER_BRIDGE = 6,
		RG_EEYE_TYPE_CEHCK_SPEED_AREA_SUB_LANE = 7,
		RG_EEYE_TYPE_CEHCK_SPEED_AREA = 8,
		RG_EEYE_TYPE_VIOLATE_RULE = 11,
		RG_EEYE_TYPE_VIOLATE_RULE_OVER_LINE = 13,
		RG_EEYE_TYPE_VIOLATE_RULE_BUS_LANE = 15
	}
    /// <summary>
    /// A byte-sized subset of GuideCode. Shared names have the same numbers, except that NoGuide is
    /// 0 here while 32 is 出环岛. So casting 出环岛 to GuideCode gives GuideCode.NoGuide.
    /// </summary>
    public enum RGGuideCode : byte
    {
		GoForwardPass = 33,

		RightGoForwordPass = 37,
		LeftGoForwordPass = 38,

		RightBehind = 43,
		LeftBehind = 44,

		RightUturn = 52,
		LeftUturn = 53,
		Uturn = 45,

		Right = 41,
		Left = 42,

		LeftStraight = 56,

        NoGuide = 0,
        环岛 = 255,

        出环岛 = 32
    }
	/// <summary>
	/// An int base, which Expand's -1 needs. Values 247 to 255 are non-turn markers numbered down
	/// from 255, and Invalid (0) and Invalld (63) are separate values.
	/// </summary>
	public enum GuideCode: int
	{
	    Invalid = 0,

		GoForwardPass = 33,

		RightestDivergence = 24,

		LeftestDivergence = 25,

		RightDivergence = 34,

		LeftDivergence = 35,

		MidDivergence = 36,

		RightGoForwordPass = 37,

		LeftGoForwordPass = 38,

		RightBehind = 43,

		LeftBehind = 44,

		RightUturn = 52,

		LeftUturn = 53,

		Uturn = 45,

		Right = 41,

		Left = 42,

		LeftStraight = 56,

		RightStraight = 55,

	    Ferry = 60,
        Invalld = 63, 
        Expand = -1,
        NoGuide = 32,
        环岛 = 255,
        SAPA = 254,
        IC = 253,
        目的地= 252,
        码头 = 251,
        收费站 = 250,
        隧道 = 249,
        NO_SAPA = 248,
        NO_IC = 247

	}

    /// <summary>
    /// Values 0 to 21 run without gaps, then jump to 200, 254 and 255.
    /// </summary>
    public enum RGEEyeType
    {
		RG_EEYE_TYPE_NONE = 0,

		RG_EEYE_TYPE_MOBILE = 1,

		RG_EEYE_TYPE_TUNNEL = 2,

		RG_EEYE_TYPE_TRAFFIC_LIGHT1 = 3,

		RG_EEYE_TYPE_TRAFFIC_LIGHT2 = 4,

		RG_EEYE_TYPE_ONE_WAY_STREET_IN = 5,

		RG_EEYE_TYPE_OVERSPEED = 6,

		RG_EEYE_TYPE_VIADUCT_OVERSPEED = 7,

		RG_EEYE_TYPE_GROUND_OVERSPEED = 8,

		RG_EEYE_TYPE_VIADUCT_IN = 9,
		RG_EEYE_TYPE_VIADUCT_OUT = 10,

		RG_EEYE_TYPE_OUT = 11,

		RG_EEYE_TYPE_MAIN_LANE_OVERSPEED = 12,
		RG_EEYE_TYPE_SUB_LANE_OVERSPEED = 13,

		RG_EEYE_TYPE_BUS_LANE = 14,

		RG_EEYE_TYPE_REGULAR = 15,

		RG_EEYE_TYPE_CURRENT_ROUTE = 16,
		RG_EEYE_TYPE_TRAFFIC_STATUS = 17,
		RG_EEYE_TYPE_RADAR_DETECT = 18,
		RG_EEYE_TYPE_NO_MACHINE = 19,
		RG_EEYE_TYPE_EXPRESS_IN_OUT = 20,
		RG_EEYE_TYPE_LIMIT_TURNING = 21,

		RG_EEYE_TYPE_USER = 200,
		RG_EEYE_TYPE_REGION_BROADCAST = 254,
		RG_EEYE_TYPE_OTHER = 255
	}

    public enum SoundStatus: byte
    {
        VOICE_STATUS_NONE = 0,
        VOICE_STATUS_SPEAK = 1,
        VOICE_STATUS_CANCEL = 2
    }

    public enum FacilityStatus: int
    {
        RG_GUIDE_SIMPLE_STATE_NONE = 0,
        RG_GUIDE_SIMPLE_STATE_SHOW = 1,
        RG_GUIDE_SIMPLE_STATE_CLOSE = 2
    }

    /// <summary>
    /// This has no zero member, so default(CrossFingureType) is 0, which has no name.
    /// </summary>
    public enum CrossFingureType: int
    {
        普通扩大图 = 1,
        环岛 = 2,
        同侧多路口 = 3
    }

    /// <summary>
    /// These values are implicit, 0 to 4 in declaration order, so inserting a member shifts the
    /// later ones.
    /// </summary>
    public enum BroadenMapStatus: int
    {
        RG_GUIDE_BROADEN_MAP_NONE,
        RG_GUIDE_BROADEN_MAP_SHOW,
        RG_GUIDE_BROADEN_MAP_NEAR_SHOW,
        RG_GUIDE_BROADEN_MAP_CLOSE,
        RG_GUIDE_BROADEN_MAP_PREPARE
    }

    public enum WarningStatus: int
    {
        RG_GUIDE_WARNING_STATE_NONE,
        RG_GUIDE_WARNING_SHOW,
        RG_GUIDE_WARNING_CLOSE
    }

    /// <summary>
    /// Implicit values run from 0 for 不需要引导 to 10 for 脱出环岛.
    /// </summary>
    public enum GuidCodeType: byte
    {
        不需要引导,
        左转,
        右转,
        稍微左转,
        稍微右转,
        直行,
        左后方,
        右后方,
        向后急转,
        进入环岛,
        脱出环岛
    }

    /// <summary>
    /// Only the first member is set. The rest follow it, so 东 is 0 and 西北 is 7.
    /// </summary>
    public enum GuidDirectionType: sbyte
    {
        无效方位 = -1,
        东,
        南,
        西,
        北,
        东南,
        东北,
        西南,
        西北
    }

    /// <summary>
    /// This starts at 1, so 0 has no name.
    /// </summary>
    public enum RGType : sbyte
    {
        推荐路线 = 1,
        距离优先 = 2,
        少走高速 = 3
    }

    /// <summary>
    /// Coordinates are integers. LocationChanged covers both LongValue and LatValue, and each other
    /// property has its own event.
    /// </summary>
    public interface ICuspLocation
    {
        int LongValue { get; }
        int LatValue { get; }
        bool Enabled { get; }
        string Name { get; }
        event EventHandler LocationChanged;
        event EventHandler EnabledChanged;
        event EventHandler NameChanged;
    }

    /// <summary>
    /// A byte-sized enum with values 0 to 4.
    /// </summary>
    public enum LinkType : byte
    {
        // 公交、步行路段
        B = 0,
        // 道路路段
        W = 1,
        // 地铁路段
        M = 2,

        // 未使用
        U = 3,

        // 未使用
        V = 4
    }

    public enum PointPositionType
    {
        // 起点
        Start = 0,
        // 路中间
        Mid = 1,
        // 终点
        End = 2
    }
}
