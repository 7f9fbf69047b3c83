/*
 * Provides lookup helpers for the map view's layer and text/icon enums, built from fixed switch
 * tables and one cached array. The static constructor fills that array with every TeleLayerType in
 * a fixed order and takes TeleLayerTypeCount from its length. ToHashIndex gives each layer type
 * the same position it holds in the array, so an array of length TeleLayerTypeCount can be indexed
 * by ToHashIndex, and GetAllTeleLayerTypes()[i].ToHashIndex() equals i. IsIcon, IsRoad and IsDark
 * classify TextIconType values by membership in fixed lists, and AsTeleGeomType maps only the
 * first 25 layer types. GetDisplayScale sorts a numeric scale into one of three byte values by
 * range.
 */
using System;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 视图模块 内部的扩展方法
    /// </summary>
    public static class ViewExtension
    {
        /// <summary>
        /// TeleLayerType 枚举类型的数量
        /// </summary>
        public static readonly int TeleLayerTypeCount;

        // 缓存了枚举类型 TeleLayerType 的所有可能的值
        private static readonly TeleLayerType[] s_teleLayerTypeArray;

        /// <summary>
        /// 遍历并存储了 TeleLayerType 类型的所有可能值
        /// </summary>
        static ViewExtension()
        {
            TeleLayerTypeCount = 45;

            // The order here must match ToHashIndex entry for entry: 海域 sits at position 0 and
            // returns 0, 高速道路 at 24 returns 24, 地铁１ at 25 returns 25, and 标记 at 44 returns 44.
            // Reordering or inserting an entry without changing ToHashIndex the same way makes an
            // index point at the wrong layer.
            s_teleLayerTypeArray = new TeleLayerType[]
            {

                // 海域
                TeleLayerType.海域,

                // 省级行政面
                TeleLayerType.省级行政面,

                // 岛   
                TeleLayerType.岛,

                // 海疆线
                TeleLayerType.海疆线,

                // 海岸线
                TeleLayerType.海岸线,

                // 绿地公园
                TeleLayerType.绿地公园,

                // 水系
                TeleLayerType.水系,

                // 行政界 (国界)
                TeleLayerType.行政界_国界,

                // 行政界 (未定国界)
                TeleLayerType.行政界_未定国界,

                // 行政界 (省)
                TeleLayerType.行政界_省,

                // 当前指港澳区界
                TeleLayerType.特殊边界_当前指港澳区界,

                // 行政界 (市)
                TeleLayerType.行政界_市,

                // 行政界 (县)
                TeleLayerType.行政界_县,

                // 背景道路
                TeleLayerType.背景道路,

                // 铁路
                TeleLayerType.铁路,                    

                // 航道
                TeleLayerType.航道,

                // 细道路（１级）
                TeleLayerType.细道路1,

                // 细道路（２级）
                TeleLayerType.细道路2,

                // 一般道路
                TeleLayerType.一般道路,

                // 城市次干道
                TeleLayerType.城市次干道,

                // 城市主干道
                TeleLayerType.城市主干道,

                // 省道
                TeleLayerType.省道,

                // 城市快速路
                TeleLayerType.城市快速路,

                // 国道
                TeleLayerType.国道,

                // 高速道路
                TeleLayerType.高速道路,

                // 地铁１
                TeleLayerType.地铁１,

                // 地铁２
                TeleLayerType.地铁２,

                // 地铁３
                TeleLayerType.地铁３,

                // 地铁４
                TeleLayerType.地铁４,

                // 地铁５
                TeleLayerType.地铁５,

                // 地铁６
                TeleLayerType.地铁６,

                // 地铁７
                TeleLayerType.地铁７,

                // 地铁８
                TeleLayerType.地铁８,

                // 地铁９
                TeleLayerType.地铁９,

                // 地铁１０
                TeleLayerType.地铁１０,

                // 地铁１１
                TeleLayerType.地铁１１,

                // 地铁１２
                TeleLayerType.地铁１２,

                // 地铁１３
                TeleLayerType.地铁１３,

                // 地铁１４
                TeleLayerType.地铁１４,

                // 轻轨１
                TeleLayerType.轻轨１,

                // 轻轨２
                TeleLayerType.轻轨２,

                // 轻轨３
                TeleLayerType.轻轨３,

                // 轻轨４
                TeleLayerType.轻轨４,

                // 磁悬浮
                TeleLayerType.磁悬浮１,

                // 图标（文字和图标）
                TeleLayerType.标记
            };

            // The final count is the array length, 45 here, so it follows whatever the array
            // holds. A layer added to the array raises the count, but ToHashIndex still throws for
            // that layer until it gets a case of its own.
            TeleLayerTypeCount = s_teleLayerTypeArray.Length;

        }

        /// <summary>
        /// 检测是否是图标类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsIcon(this TextIconType type)
        {
            // Only these five number or district label types count as icons. None of them appears
            // in IsRoad or IsDark, so an icon type is never also reported as a road or as dark.
            switch (type)
            {
                case TextIconType.区县:
                case TextIconType.高速编号:
                case TextIconType.国道编号:
                case TextIconType.省道编号:
                case TextIconType.县道编号:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 检测是否是道路类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsRoad(this TextIconType type)
        {
            // Ten road and waterway label types return true. The same ten also return true from
            // IsDark, so every road type is dark.
            switch (type)
            {
                case TextIconType.高速公路:
                case TextIconType.国道:
                case TextIconType.城市快速路:
                case TextIconType.省道:
                case TextIconType.城市主干道:
                case TextIconType.城市次干道:
                case TextIconType.一般道路:
                case TextIconType.细道路1:
                case TextIconType.细道路2:
                case TextIconType.航道:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 检测是否是深颜色的文本图标类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsDark(this TextIconType type)
        {
            // The first ten cases repeat IsRoad's list. The last six add settlement labels from 首都
            // down to 村. A type added to IsRoad is not dark until it is listed here as well.
            switch (type)
            {
                case TextIconType.高速公路:
                case TextIconType.国道:
                case TextIconType.城市快速路:
                case TextIconType.省道:
                case TextIconType.城市主干道:
                case TextIconType.城市次干道:
                case TextIconType.一般道路:
                case TextIconType.细道路1:
                case TextIconType.细道路2:
                case TextIconType.航道:
                case TextIconType.首都:
                case TextIconType.直辖市:
                case TextIconType.省会:
                case TextIconType.市:
                case TextIconType.乡镇:
                case TextIconType.村:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 获取某个地理数据类型对应的哈希索引（由于 hashcode 的获取可能造成不必要的封装，所以才用本方法）
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public static int ToHashIndex(this TeleLayerType layerType)
        {
            // The indices run from 0 to 44 with no gaps or repeats, so they fit an array of length
            // TeleLayerTypeCount.
            switch (layerType)
            {
                case TeleLayerType.海域:
                    return 0;
                case TeleLayerType.省级行政面:
                    return 1;
                case TeleLayerType.岛:
                    return 2;
                case TeleLayerType.海疆线:
                    return 3;
                case TeleLayerType.海岸线:
                    return 4;
                case TeleLayerType.绿地公园:
                    return 5;
                case TeleLayerType.水系:
                    return 6;
                case TeleLayerType.行政界_国界:
                    return 7;
                case TeleLayerType.行政界_未定国界:
                    return 8;
                case TeleLayerType.行政界_省:
                    return 9;
                case TeleLayerType.特殊边界_当前指港澳区界:
                    return 10;
                case TeleLayerType.行政界_市:
                    return 11;
                case TeleLayerType.行政界_县:
                    return 12;
                case TeleLayerType.背景道路:
                    return 13;
                case TeleLayerType.铁路:
                    return 14;
                case TeleLayerType.航道:
                    return 15;
                case TeleLayerType.细道路1:
                    return 16;
                case TeleLayerType.细道路2:
                    return 17;
                case TeleLayerType.一般道路:
                    return 18;
                case TeleLayerType.城市次干道:
                    return 19;
                case TeleLayerType.城市主干道:
                    return 20;
                case TeleLayerType.省道:
                    return 21;
                case TeleLayerType.城市快速路:
                    return 22;
                case TeleLayerType.国道:
                    return 23;
                case TeleLayerType.高速道路:
                    return 24;
                case TeleLayerType.地铁１:
                    return 25;
                case TeleLayerType.地铁２:
                    return 26;
                case TeleLayerType.地铁３:
                    return 27;
                case TeleLayerType.地铁４:
                    return 28;
                case TeleLayerType.地铁５:
                    return 29;
                case TeleLayerType.地铁６:
                    return 30;
                case TeleLayerType.地铁７:
                    return 31;
                case TeleLayerType.地铁８:
                    return 32;
                case TeleLayerType.地铁９:
                    return 33;
                case TeleLayerType.地铁１０:
                    return 34;
                case TeleLayerType.地铁１１:
                    return 35;
                case TeleLayerType.地铁１２:
                    return 36;
                case TeleLayerType.地铁１３:
                    return 37;
                case TeleLayerType.地铁１４:
                    return 38;
                case TeleLayerType.轻轨１:
                    return 39;
                case TeleLayerType.轻轨２:
                    return 40;
                case TeleLayerType.轻轨３:
                    return 41;
                case TeleLayerType.轻轨４:
                    return 42;
                case TeleLayerType.磁悬浮１:
                    return 43;
                case TeleLayerType.标记:
                    return 44;
                default:
                    // Any value without its own case, such as an integer cast to TeleLayerType,
                    // throws rather than returning an index outside 0 to 44.
                    throw new ArgumentOutOfRangeException("layerType");
            }
        }

        /// <summary>
        /// 获取某个地理数据类型对应的几何数据类型
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public static TeleGeomType AsTeleGeomType(this TeleLayerType layerType)
        {
            // Only the types at hash indices 0 to 24 map to a geometry type, and all of them map
            // to 道路Data. The metro, light-rail and maglev layers, and 标记 all reach the
            // default and throw.
            switch (layerType)
            {
                case TeleLayerType.海域:
                case TeleLayerType.省级行政面:
                case TeleLayerType.岛:
                case TeleLayerType.海疆线:
                case TeleLayerType.海岸线:
                case TeleLayerType.绿地公园:
                case TeleLayerType.水系:
                case TeleLayerType.行政界_国界:
                case TeleLayerType.行政界_未定国界:
                case TeleLayerType.行政界_省:
                case TeleLayerType.特殊边界_当前指港澳区界:
                case TeleLayerType.行政界_市:
                case TeleLayerType.行政界_县:
                case TeleLayerType.背景道路:
                case TeleLayerType.铁路:
                case TeleLayerType.航道:
                case TeleLayerType.细道路1:
                case TeleLayerType.细道路2:
                case TeleLayerType.一般道路:
                case TeleLayerType.城市次干道:
                case TeleLayerType.城市主干道:
                case TeleLayerType.省道:
                case TeleLayerType.城市快速路:
                case TeleLayerType.国道:
                case TeleLayerType.高速道路:
                    return TeleGeomType.道路Data;
                default:
                    // Besides the 20 rail, maglev and 标记 layers (indices 25 to 44), any unnamed
                    // enum value also ends up here.
                    throw new ArgumentOutOfRangeException("layerType");
            }
        }

        /// <summary>
        /// 获取一个由所有 TeleLayerType 可能的值所构成的数组（请不要修改该数组）
        /// </summary>
        /// <returns></returns>
        public static TeleLayerType[] GetAllTeleLayerTypes()
        {
            // Every call returns this same shared instance, not a copy. A write through any caller
            // changes the array for all of them and can break the position-equals-ToHashIndex rule
            // that indexing depends on.
            return s_teleLayerTypeArray;
        }

        /// <summary>
        /// 获取当前的缩放级别
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static byte GetDisplayScale(double scale)
        {
            // The ranges include their upper end. Scale 100 returns 7, 50 returns 5, and 200
            // returns 6. Zero and negative scales satisfy scale <= 10 and return 7.
            if (scale <= 10 || (scale > 50 && scale <= 100) || (scale > 200 && scale <= 500) || (scale > 1000 && scale <= 2000) || (scale > 5000 && scale <= 10000) || (scale > 25000 && scale <= 50000) || (scale > 100000 && scale <= 200000) || ((scale > 500000 && scale <= 1000000)))
            {
                // 7 covers scales up to 10 and these ranges: (50, 100], (200, 500], (1000, 2000],
                // (5000, 10000], (25000, 50000], (100000, 200000] and (500000, 1000000]. For
                // example, 75 or 300 lands here.
                return (byte)0x7;
            }
            else if ((scale > 25 && scale <= 50))
            {
                // 5 is returned for the single range (25, 50] only. For example, a scale of 30
                // passes the first test (it is not in any 7 range) and lands here.
                return (byte)0x5;
            }
            else
            {
                // Everything else returns 6. That covers (10, 25], (100, 200], (500, 1000], (2000,
                // 5000], (10000, 25000], (50000, 100000], (200000, 500000] and anything above
                // 1000000. A scale of 150 or 2000000 ends here. So does NaN, because every
                // comparison with NaN is false.
                return (byte)0x6; ;
            }
        }
    }
}
