/*
 * Draws filled map areas for one tele layer type as indexed triangle lists through a single XNA
 * BasicEffect. LoadContentCore must run before either Draw overload, because it creates the
 * effect. It also sets the effect's projection from the camerist and hooks map orientation and
 * screen-size events so that projection is rebuilt. Each Draw call replaces the effect's view
 * matrix, applies its first pass and submits the layer's vertices and indices. SetStyleMode
 * switches the fill colour between the day and night scheme colours fetched in the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;

namespace Elnodor.LBS.View
{
    public class AreaDrawer : LayerDrawerBase
    {
        #region 字段
        private BasicEffect m_effect;
        private Vector3 m_diffuseColor;
        private Vector3 m_dayColor;
        private Vector3 m_nightColor;
        private Map m_map;
        private RegularCameristBase m_camerist;
        #endregion

        #region 构造函数
        public AreaDrawer(Map map, RegularCameristBase camerist, TeleLayerType teleLayerType)
            : base(map, camerist, teleLayerType)
        {
            this.m_map = map;
            this.m_camerist = camerist;
            // m_teleLayerType is read after the base constructor has run. Both colours are copied
            // out as Vector3 values here, so SetStyleMode later only swaps between these two
            // copies.
            this.m_dayColor = ColorSchemes.DaySchemes.GetAreaScheme(this.m_teleLayerType).AeraColor.ToVector3();
            this.m_nightColor = ColorSchemes.NightSchemes.GetAreaScheme(this.m_teleLayerType).AeraColor.ToVector3();
            // Starts in day mode; LoadContentCore copies this colour into the effect.
            this.m_diffuseColor = this.m_dayColor;
        }
        #endregion

        #region 私有方法
        public override void Draw(ViewLayerDataBase layerData)
        {
            var gd = GraphicsDevice;

            // The view is replaced on every call, so the look-at view set in LoadContentCore is
            // never the one this class draws with.
            this.m_effect.View = layerData.Host.ViewMatrix;

            this.m_effect.Techniques[0].Passes[0].Apply();
            var tempLayerData = layerData as AreaDataBase;
            if (tempLayerData.Points == null)
            {
                return;
            }
            if (tempLayerData.Points.Length > 0 && tempLayerData.DrawIndex.Length > 0)
            {
                // Triangle count is the index count divided by three with integer division: 12
                // indices give 4 triangles, and a 13th trailing index is ignored. Nothing is drawn
                // when either array is empty.
                gd.DrawUserIndexedPrimitives(
                    PrimitiveType.TriangleList,
                    tempLayerData.Points,
                    0,
                    tempLayerData.Points.Length,
                    tempLayerData.DrawIndex,
                    0,
                    tempLayerData.DrawIndex.Length / 3);
            }
        }

        public override void Draw(ViewLayerDataBase layerData, Matrix viewMatrix)
        {
            var gd = GraphicsDevice;
            // Same steps as the other overload, except the caller supplies the view matrix instead
            // of the layer's host.
            this.m_effect.View = viewMatrix;

            this.m_effect.Techniques[0].Passes[0].Apply();
            var tempLayerData = layerData as AreaDataBase;
            if (tempLayerData.Points == null)
            {
                return;
            }
            if (tempLayerData.Points.Length > 0 && tempLayerData.DrawIndex.Length > 0)
            {
                gd.DrawUserIndexedPrimitives(
                    PrimitiveType.TriangleList,
                    tempLayerData.Points,
                    0,
                    tempLayerData.Points.Length,
                    tempLayerData.DrawIndex,
                    0,
                    tempLayerData.DrawIndex.Length / 3);
            }
        }

        public override void LoadContentCore()
        {
            this.m_effect = new BasicEffect(this.GraphicsDevice);

            this.m_effect.View = Matrix.CreateLookAt(new Vector3(0, 0, 240), Vector3.Zero, Vector3.Up);
            this.m_effect.Projection = this.Camerist.GetProjectionMatrix();

            this.m_effect.World = Matrix.Identity;
            this.m_effect.DiffuseColor = this.m_diffuseColor;

            // Projection depends on orientation and screen size, so it is rebuilt from the
            // camerist whenever either one changes.
            this.m_map.Orientated += (o, e) => this.m_effect.Projection = this.m_camerist.GetProjectionMatrix();
            this.m_map.Screen.ScreenSizeChanged += (o, e) => this.m_effect.Projection = this.m_camerist.GetProjectionMatrix();
        }
        #endregion

        #region 重载方法
        public override void SetStyleMode(StyleMode styleMode)
        {
            switch (styleMode)
            {
            case StyleMode.Day:
                this.m_diffuseColor = this.m_dayColor;
                // Before content is loaded the effect does not exist yet; the chosen colour is
                // kept in m_diffuseColor, and LoadContentCore applies it.
                if (this.ContentLoaded)
                {
                    this.m_effect.DiffuseColor = this.m_dayColor;
                }
                break;
            case StyleMode.Night:
                this.m_diffuseColor = this.m_nightColor;
                if (this.ContentLoaded)
                {
                    this.m_effect.DiffuseColor = this.m_nightColor;
                }
                break;
            default:
                throw new System.NotImplementedException();
            }
        }
        #endregion
    }
}
