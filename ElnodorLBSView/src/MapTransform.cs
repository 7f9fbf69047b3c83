/*
 * Declares the enums and layout constants the map view shares: day/night style, texture loading
 * state, label orientation, and geometry and layer codes. TeleViewReader casts the geometry and
 * layer codes from single bytes, and FontPalette uses TextIconType values as its dictionary keys.
 * Casting a byte that matches no member gives an unnamed enum value without any error.
 */
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.View
{
    public enum StyleMode
    {
        Day = 0,
        Night = 1,
    }

    /// <summary>
    /// TextureQueue.TryEnQueue sets Preparing on each item it accepts.
    /// </summary>
    public enum TextureState
    {
        Null = 0,
        Preparing = 1,
        Ready = 2,
    }

    /// <summary>
    /// The values are sequential (1–4), not bit flags, so combining them with | gives a different
    /// member or no member at all.
    /// </summary>
    public enum TextOrientation
    {
        Right = 0x01,
        Left = 0x02,
        Up = 0x03,
        Down = 0x04,
    }

    /// <summary>
    /// Values leave gaps (1–6, 11, 21–25, 31–34), and all fit in the single byte that
    /// ReadTeleGeomType reads.
    /// </summary>
    public enum TeleGeomType
    {
        PolygonData１ = 1,
        PolygonData２ = 2,
        PolygonData３ = 3,
        PolygonData４ = 4,
        PolygonData５ = 5,
        PolygonData6 = 6,
        道路Data = 11,
        文字Data１ = 21,
        文字Data２ = 22,
        文字Data３ = 23,
        文字Data４ = 24,
        文字Data５ = 25,
        记号Data１ = 31,
        记号Data２ = 32,
        记号Data３ = 33,
        记号Data４ = 34,
    }

    /// <summary>
    /// The highest value is 200, so every code fits in the one byte that ReadTeleLayerType reads.
    /// </summary>
    public enum TeleLayerType
    {
        海域 = 1,
        省级行政面 = 2,
        岛 = 3,
        海疆线 = 4,
        海岸线 = 5,
        绿地公园 = 6,
        水系 = 7,
        行政界_国界 = 8,
        行政界_未定国界 = 9,
        行政界_省 = 10,
        特殊边界_当前指港澳区界 = 11,
        行政界_市 = 12,
        行政界_县 = 13,
        背景道路 = 40,
        铁路 = 41,
        航道 = 50,
        细道路1 = 51,
        细道路2 = 52,
        一般道路 = 53,
        城市次干道 = 54,
        城市主干道 = 55,
        省道 = 56,
        城市快速路 = 57,
        国道 = 58,
        高速道路 = 59,
        地铁１ = 70,
        地铁２ = 71,
        地铁３ = 72,
        地铁４ = 73,
        地铁５ = 74,
        地铁６ = 75,
        地铁７ = 76,
        地铁８ = 77,
        地铁９ = 78,
        地铁１０ = 79,
        地铁１１ = 80,
        地铁１２ = 81,
        地铁１３ = 82,
        地铁１４ = 83,
        轻轨１ = 90,
        轻轨２ = 91,
        轻轨３ = 92,
        轻轨４ = 93,
        磁悬浮１ = 110,
        标记 = 200,
    }

    /// <summary>
    /// Values run from 0 to 51072, so several need more than one byte, and the road entries at 0–10
    /// share no range with the others.
    /// </summary>
    public enum TextIconType
    {
        高速编号 = 50688,
        国道编号 = 50816,
        省道编号 = 50944,
        县道编号 = 51072,
        地铁出入口 = 18688,
        敏感岛屿 = 49025,
        首都 = 49026,
        直辖市 = 49027,
        省会 = 49028,
        市 = 49029,
        区县 = 49030,
        乡镇 = 49031,
        村 = 49032,
        特别行政区 = 49033,
        娱乐 = 8192,
        广场 = 8320,
        公园 = 8448,
        游乐园 = 8576,
        动植物园 = 8704,
        水族馆 = 8832,
        影剧院 = 9088,
        娱乐城 = 9216,
        游艺厅 = 9344,
        其他 = 12160,
        医院 = 36992,
        科研机构 = 41088,
        大学 = 41216,
        中学 = 41344,
        小学 = 41472,
        高速公路 = 0,
        国道 = 1,
        城市快速路 = 2,
        省道 = 3,
        城市主干道 = 4,
        城市次干道 = 5,
        一般道路 = 6,
        细道路1 = 7,
        细道路2 = 8,
        航道 = 10,
    }

    /// <summary>
    /// Integer layout offsets; the two margin classes define their own LEFT_MARGIN and
    /// BOTTOM_MARGIN separately.
    /// </summary>
    public static class BackForwardLocation
    {
        public const int LEFT_MARGIN = 20;
        public const int LEFT_RIGHT_DIS = 3;
        public const int BOTTOM_MARGIN = 5;
        public const int RIGHT_MARGIN = 10;
    }

    public static class MapControlLocation
    {
        public const int LEFT_MARGIN = 20;
        public const int BOTTOM_MARGIN = 20;
    }
}
