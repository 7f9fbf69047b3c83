/*
 * Draws road lines for one layer with a BasicEffect, coloring them from a day or night line scheme
 * keyed by DesScale. The constructor loads both schemes for the layer type and starts in day mode;
 * SetStyleMode swaps the active one. LoadContentCore creates the effect and must run before either
 * Draw. It also keeps the projection in step with the camera when the map reorients or the screen
 * size changes. The two Draw overloads differ only in where the view matrix comes from.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 公路图层绘制器
    /// </summary>
    public class RoadDrawer : LayerDrawerBase
    {
        /// <summary>
        /// 白天模式配色
        /// </summary>
        private Dictionary<int, ColorSchemes.LineSchemeItem> RoadDaySchemes = new Dictionary<int, ColorSchemes.LineSchemeItem>();
        /// <summary>
        /// 黑夜模式配色
        /// </summary>
        private Dictionary<int, ColorSchemes.LineSchemeItem> RoadNightSchemes = new Dictionary<int, ColorSchemes.LineSchemeItem>();
        /// <summary>
        /// 当前模式配色
        /// </summary>
        private Dictionary<int, ColorSchemes.LineSchemeItem> RoadSchemes;

        /// <summary>
        /// 设定配色方案
        /// </summary>
        void InitializeSchemes()
        {
            RoadDaySchemes = ColorSchemes.DaySchemes.GetLineScheme(m_teleLayerType);
            RoadNightSchemes = ColorSchemes.NightSchemes.GetLineScheme(m_teleLayerType);
            // Day is the default until SetStyleMode picks another; the dictionaries from the field
            // initializers are replaced here.
            RoadSchemes = RoadDaySchemes;
        }


        private BasicEffect m_effect;
        private Map m_map;
        private RegularCameristBase m_camerist;

        /// <summary>
        /// 构造公路图层绘制器
        /// </summary>
        /// <param name="map"></param>
        /// <param name="camerist"></param>
        /// <param name="layerType"></param>
        public RoadDrawer(Map map, RegularCameristBase camerist, TeleLayerType layerType)
            : base(map, camerist, layerType)
        {
            m_map = map;
            m_camerist = camerist;
            InitializeSchemes();
        }

        /// <summary>
        /// 图层绘制
        /// </summary>
        /// <param name="layerData"></param>
        public override void Draw(ViewLayerDataBase layerData)
        {
            GraphicsDevice device = GraphicsDevice;
            // DesScale must be a key in the active scheme, or the lookup throws
            // KeyNotFoundException.
            ColorSchemes.LineSchemeItem item = RoadSchemes[DesScale];
            m_effect.View = layerData.Host.ViewMatrix;
            m_effect.DiffuseColor = item.BorderColor.ToVector3();
            // The pass is applied after View and DiffuseColor are set, so the draw uses this
            // layer's matrix and border color.
            m_effect.Techniques[0].Passes[0].Apply();

            // layerData must be a RoadDataBase; the as cast yields null otherwise.
            RoadDataBase roadData = layerData as RoadDataBase;
            if (roadData.Points.Length != 0)
            {
                // The primitive count is half the index count because each line segment uses two
                // indices; for example, 6 indices draw 3 segments.
                device.DrawUserIndexedPrimitives<VertexPosition>(PrimitiveType.LineList, roadData.Points, 0, roadData.Points.Length, roadData.DrawIndex, 0, roadData.DrawIndex.Length / 2);
            }
        }
        /// <summary>
        /// 图层绘制
        /// </summary>
        /// <param name="layerData"></param>
        /// <param name="viewMatrix"></param>
        public override void Draw(ViewLayerDataBase layerData, Matrix viewMatrix)
        {
            GraphicsDevice device = GraphicsDevice;
            ColorSchemes.LineSchemeItem item = RoadSchemes[DesScale];
            // Same as the other overload, except that the caller supplies the view matrix instead
            // of the layer host.
            m_effect.View = viewMatrix;
            m_effect.DiffuseColor = item.BorderColor.ToVector3();
            m_effect.Techniques[0].Passes[0].Apply();

            RoadDataBase roadData = layerData as RoadDataBase;
            if (roadData.Points.Length != 0)
            {
                device.DrawUserIndexedPrimitives<VertexPosition>(PrimitiveType.LineList, roadData.Points, 0, roadData.Points.Length, roadData.DrawIndex, 0, roadData.DrawIndex.Length / 2);
            }
        }

        public override void LoadContentCore()
        {
            m_effect = new BasicEffect(GraphicsDevice);
            // The initial camera sits on the z axis at half the viewport height, looking at the
            // origin; Draw overwrites View on every call.
            m_effect.View = Matrix.CreateLookAt(new Vector3(0, 0, GraphicsDevice.Viewport.Height / 2), Vector3.Zero, Vector3.Up);
            m_effect.Projection = Camerist.GetProjectionMatrix();
            m_effect.World = Matrix.Identity;
            m_effect.DiffuseColor = Color.Blue.ToVector3();


            //屏幕尺寸大小发生改变，事件订阅者更新摄像机的投影矩阵
            m_map.Orientated += (o, e) => { m_effect.Projection = m_camerist.GetProjectionMatrix(); };
            // Both events recompute the projection from the camera, so lines stay correctly scaled
            // after rotation or resizing.
            m_map.Screen.ScreenSizeChanged += (o, e) => { m_effect.Projection = m_camerist.GetProjectionMatrix(); };
        }

        /// <summary>
        /// 设定模式
        /// </summary>
        /// <param name="styleMode"></param>
        public override void SetStyleMode(StyleMode styleMode)
        {
            // Modes other than Day and Night leave the current scheme unchanged.
            switch (styleMode)
            {
                case StyleMode.Day:
                    RoadSchemes = RoadDaySchemes;
                    break;
                case StyleMode.Night:
                    RoadSchemes = RoadNightSchemes;
                    break;
            }
        }
    }
}
