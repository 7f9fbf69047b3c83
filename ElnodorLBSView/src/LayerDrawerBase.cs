/*
 * Base for drawers of one map layer type. It holds the map, the camera helper and the layer type,
 * and exposes the global XNA sprite batch, graphics device and content manager. Subclasses put
 * their loading in LoadContentCore, which callers reach through LoadContent so that ContentLoaded
 * is set afterwards. Subclasses also implement drawing and style switching, while Update, Draw
 * with a view matrix and DrawNoumenon default to doing nothing.
 */
using System;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public abstract class LayerDrawerBase
    {
        protected TeleLayerType m_teleLayerType;

        protected bool ContentLoaded { get; private set; }

        public LayerDrawerBase(Map map, RegularCameristBase camerist, TeleLayerType teleLayerType)
        {
            Map = map;
            Camerist = camerist;
            m_teleLayerType = teleLayerType;
            // Every instance subscribes, and because DesScale is static the value is shared by all
            // drawers; the map scale is truncated to Int32 before the lookup.
            map.Zoomed += (o, e) =>
            {
                DesScale = ColorSchemes.DaySchemes.GetDesScale((Int32)map.Screen.MapScale);
            };
            // Computed now as well so that DesScale is valid before the first zoom.
            DesScale = ColorSchemes.DaySchemes.GetDesScale((Int32)map.Screen.MapScale);
        }

        public SpriteBatch SpriteBatch
        {
            get { return GlobalXNAResource.SpriteBatch; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return GlobalXNAResource.GraphicsDevice; }
        }

        public ContentManager Content
        {
            get { return GlobalXNAResource.Content; }
        }

        protected Map Map { get; private set; }

        protected RegularCameristBase Camerist { get; private set; }

        protected static int DesScale { get; private set; }

        /// <summary>
        /// 更新若有动画时，动画的更新在此开始。
        /// </summary>
        public virtual void Update(GameTimerEventArgs e)
        {

        }

        /// <summary>
        /// 绘制步骤第三步，绘制图元。
        /// </summary>
        public virtual void DrawNoumenon(ViewLayerDataBase layerData)
        {
        }

        /// <summary>
        /// 绘制步骤第二步，绘制各瓦片内容。
        /// </summary>
        public virtual void Draw(ViewLayerDataBase layerData, Matrix viewMatrix)
        {

        }

        public void LoadContent()
        {
            LoadContentCore();

            // Set only after LoadContentCore returns, so it stays false if loading throws.
            ContentLoaded = true;
        }

        public abstract void LoadContentCore();

        public abstract void Draw(ViewLayerDataBase layerData);

        public abstract void SetStyleMode(StyleMode styleMode);
    }
}
