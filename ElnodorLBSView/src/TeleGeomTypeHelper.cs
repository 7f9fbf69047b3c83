/*
 * Creates the ViewLayerDataBase subclass used for a given TeleLayerType. The layer type, shape
 * count and ViewData are passed unchanged to the chosen constructor. Types that share a class are
 * grouped as fall-through cases. Any type not listed yields null, so callers must be ready for a
 * null result.
 */
#region Using directives

using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Elnodor.WindowsPhone;

#endregion

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 辅助选择数据类的帮助类
    /// </summary>
    public class TeleGeomTypeHelper
    {
        /// <summary>
        /// 生成ViewLayerDataBase
        /// </summary>
        /// <param name="layerType">type of layer's data to generate</param>
        /// <param name="shapeCount">geometrys count</param>
        /// <returns></returns>
        public static ViewLayerDataBase GenerateData(TeleLayerType layerType, int shapeCount, ViewData data)
        {
            switch (layerType)
            {
                // These five types share AreaDataBase.
                case TeleLayerType.海域:
                case TeleLayerType.省级行政面:
                case TeleLayerType.岛:
                case TeleLayerType.绿地公园:
                case TeleLayerType.水系:
                    return new AreaDataBase(layerType, shapeCount, data);
                // The two listed administrative-border types use CountryBorderlineData.
                case TeleLayerType.行政界_市:
                case TeleLayerType.行政界_县:
                    return new CountryBorderlineData(layerType, shapeCount, data);
                // 背景道路 is the only type given BackgroundRoadData, whose wide-road build waits
                // until Extend is called.
                case TeleLayerType.背景道路:
                    return new BackgroundRoadData(layerType, shapeCount, data); 
                // 海岸线 uses plain RoadDataBase rather than the wide variant.
                case TeleLayerType.海岸线:
                    return new RoadDataBase(layerType, shapeCount, data);
                // Every type from 特殊边界_当前指港澳区界 through 磁悬浮１ shares WideRoadDataBase.
                case TeleLayerType.特殊边界_当前指港澳区界:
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
                case TeleLayerType.地铁１:
                case TeleLayerType.地铁２:
                case TeleLayerType.地铁３:
                case TeleLayerType.地铁４:
                case TeleLayerType.地铁５:
                case TeleLayerType.地铁６:
                case TeleLayerType.地铁７:
                case TeleLayerType.地铁８:
                case TeleLayerType.地铁９:
                case TeleLayerType.地铁１０:
                case TeleLayerType.地铁１１:
                case TeleLayerType.地铁１２:
                case TeleLayerType.地铁１３:
                case TeleLayerType.地铁１４:
                case TeleLayerType.轻轨１:
                case TeleLayerType.轻轨２:
                case TeleLayerType.轻轨３:
                case TeleLayerType.磁悬浮１:
                    return new WideRoadDataBase(layerType, shapeCount, data);
                // These five types share RailwayDataBase, which RailwayDrawer draws; of them,
                // 行政界_省 is always drawn textured there.
                case TeleLayerType.海疆线:
                case TeleLayerType.行政界_国界:
                case TeleLayerType.行政界_未定国界:
                case TeleLayerType.行政界_省:
                case TeleLayerType.铁路:
                    return new RailwayDataBase(layerType, shapeCount, data);
                case TeleLayerType.标记:
                    return new MarkData(layerType, shapeCount, data);
                // Any other type returns null instead of throwing.
                default:
                    return null;
            }
        }
    }
}
