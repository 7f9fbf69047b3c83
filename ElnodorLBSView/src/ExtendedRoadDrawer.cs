/*
 * Draws road layers either as plain line lists or, when the current scheme's border or line width
 * exceeds 1, as widened triangle geometry with a cusp texture stamped at joints. The scheme is
 * looked up by the shared DesScale in RoadSchemes, which SetStyleMode swaps between day and night
 * tables. Draw is the border pass: it rebuilds widened vertices when the data is fresh, fills the
 * outline in the border color, then stamps cusps and records in HiddenInfo which joints are in
 * range. DrawNoumenon is the body pass and reuses HiddenInfo, so it must follow Draw for the same
 * data. LoadContentCore must run before any drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;
using Microsoft.Xna.Framework.Content;

namespace Elnodor.LBS.View
{
    public class ExtendedRoadDrawer : LayerDrawerBase
    {
        private const float EXTEND_RATIO = 2;
        /// <summary>
        /// At or below this DesScale, road widths are scaled with the map scale; see Draw.
        /// </summary>
        private const double HALF_KM_DES_SCALE = 25;
        /// <summary>
        /// Cusp Y coordinates are divided by this constant before the range test in the draw
        /// methods.
        /// </summary>
        private const double MERCATOR_MAX_COOR_Y = 0.8673014681739293;

        protected Dictionary<int, ColorSchemes.LineSchemeItem> RoadDaySchemes = new Dictionary<int, ColorSchemes.LineSchemeItem>();
        protected Dictionary<int, ColorSchemes.LineSchemeItem> RoadNightSchemes = new Dictionary<int, ColorSchemes.LineSchemeItem>();
        /// <summary>
        /// Points at either the day or the night table; lookups use LayerDrawerBase.DesScale as the
        /// key, so a scale absent from the table throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<int, ColorSchemes.LineSchemeItem> RoadSchemes;

        /// <summary>
        /// Created in LoadContentCore, so every draw method needs that to have run first.
        /// </summary>
        protected BasicEffect m_effect;
        /// <summary>
        /// Textured effect handed to SpriteBatch when stamping cusp sprites; it shares the
        /// projection of m_effect.
        /// </summary>
        private BasicEffect m_spriteEffect;
        private Texture2D m_texture2D;
        /// <summary>
        /// Center of the cusp texture, used as the sprite origin so each sprite is centered on its
        /// joint.
        /// </summary>
        Vector2 m_texturePos;
        /// <summary>
        /// Scratch position overwritten for each cusp before it is drawn.
        /// </summary>
        private Vector2 m_cuspPoint = new Vector2();

        Map m_map;
        RegularCameristBase m_camerist;

        /// <summary>
        /// 初始化颜色配置（将来可扩展成由配置文件提供配置）
        /// </summary>
        private void InitializeSchemes()
        {
            RoadDaySchemes=ColorSchemes.DaySchemes.GetLineScheme(m_teleLayerType);
            RoadNightSchemes = ColorSchemes.NightSchemes.GetLineScheme(m_teleLayerType);

            // Day is the starting style until SetStyleMode selects another.
            RoadSchemes = RoadDaySchemes;
        }

        /// <summary>
        /// Map and camerist are kept so the event handlers hooked in LoadContentCore can rebuild
        /// the projection later.
        /// </summary>
        public ExtendedRoadDrawer(Map map, RegularCameristBase camerist, TeleLayerType layerType)
            : base(map,camerist, layerType)
        {
            this.m_map = map;
            this.m_camerist = camerist;
            InitializeSchemes();
        }

        /// <summary>
        /// Border pass for one layer's data; it also decides which cusps are in range and stores
        /// that in HiddenInfo for DrawNoumenon.
        /// </summary>
        public override void Draw(ViewLayerDataBase layerData)
        {
            GraphicsDevice device = GraphicsDevice;
            ColorSchemes.LineSchemeItem scheme = RoadSchemes[LayerDrawerBase.DesScale];
            m_effect.View = layerData.Host.ViewMatrix;

            WideRoadDataBase wideRoadData = layerData as WideRoadDataBase;

            //暂时当路宽度小于2时用原来的绘制方法
            if (scheme.BorderWidth <= 1 && scheme.LineWidth <= 1)
            {
                // Thin roads are finished here in LineColor; DrawNoumenon does nothing for such
                // schemes.
                m_effect.DiffuseColor = scheme.LineColor.ToVector3();

                m_effect.Techniques[0].Passes[0].Apply();

                if (wideRoadData.Points.Length > 0)
                {
                    device.DrawUserIndexedPrimitives(
                       PrimitiveType.LineList, wideRoadData.Points, 0,
                       wideRoadData.Points.Length, wideRoadData.DrawIndex, 0,
                       wideRoadData.DrawIndex.Length / 2);
                }
            }
            else
            {
                // IsFresh marks data whose widened vertices must be rebuilt, so PrepareToDraw runs
                // only when the data asks for it.
                if (wideRoadData.IsFresh)
                {
                    float mapScale = 1;

                    // Example: with DesScale 20 and Map.Screen.MapScale 12.5, mapScale is 25 /
                    // 12.5 = 2, so a border width of 3 becomes 6; above the threshold widths stay
                    // as configured.
                    if (DesScale <= HALF_KM_DES_SCALE)
                    {
                        mapScale = (float)(HALF_KM_DES_SCALE / Map.Screen.MapScale);
                    }

                    double roadBoardWidth = (double)scheme.BorderWidth * mapScale;
                    double roadWidth = (double)scheme.LineWidth * mapScale;

                    // Argument order is road width, then border width, then the camera zoom ratio.
                    wideRoadData.PrepareToDraw(roadWidth, roadBoardWidth, Camerist.CameraZoomRatio);
                }


                if (wideRoadData.Points.Length > 0)
                {
                    // The widened outline in FigurePoints is filled in BorderColor; DrawNoumenon
                    // draws WideRoadPoints with the same index list in LineColor.
                    m_effect.DiffuseColor = scheme.BorderColor.ToVector3();
                    m_effect.Techniques[0].Passes[0].Apply();
                    // Triangle count is the index count over three.
                    device.DrawUserIndexedPrimitives(
                       PrimitiveType.TriangleList, wideRoadData.FigurePoints, 0,
                       wideRoadData.FigurePoints.Length, wideRoadData.WideRoadDrawIndex, 0,
                       wideRoadData.WideRoadDrawIndex.Length / 3);

                    // A SpriteBatch must already be begun on entry; it is ended here so it can
                    // restart with m_spriteEffect, which applies the map view and projection to
                    // the cusp sprites.
                    SpriteBatch.End();
                    m_spriteEffect.View = layerData.Host.ViewMatrix;
                    m_spriteEffect.DiffuseColor = scheme.BorderColor.ToVector3();
                    SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, RasterizerState.CullNone, m_spriteEffect);
                    // Scale that makes the texture as wide as the border, e.g. border width 12 on
                    // a 24-pixel texture gives 0.5.
                    float ratio = (float)wideRoadData.BorderWidth / m_texture2D.Width;
                    // NeedUpdate forces a new range test for every cusp; otherwise the HiddenInfo
                    // stored by the last test is reused.
                    if (wideRoadData.NeedUpdate)
                    {
                        // Reallocated at full length so entries for cusps that fail the test
                        // default to false.
                        wideRoadData.HiddenInfo = new bool[wideRoadData.CuspIndex.Length];
                        LevelInfo levelInfo = TeleRule.Levels[wideRoadData.Host.Level];
                        for (int i = 0; i < wideRoadData.CuspIndex.Length; i++)
                        {
                            VertexPosition point = wideRoadData.Points[wideRoadData.CuspIndex[i]];
                            m_cuspPoint.X = point.Position.X;
                            m_cuspPoint.Y = point.Position.Y;
                            // The test takes the host's LBLong and LBLat, the cusp position and
                            // the screen's map bounds at the host's level; only cusps that pass
                            // are recorded.
                            if (LevelHelper.JudgeInRange(wideRoadData.Host.LBLong,wideRoadData.Host.LBLat,m_cuspPoint.X,m_cuspPoint.Y/MERCATOR_MAX_COOR_Y,levelInfo,Map.Screen.MapLBLong,Map.Screen.MapLBLat,Map.Screen.MapRTLong,Map.Screen.MapRTLat))
                            {                                
                                wideRoadData.HiddenInfo[i] = true;
                                // Cusps flagged in CoveredInfo are still recorded in HiddenInfo
                                // but get no border sprite.
                                if (!wideRoadData.CoveredInfo[i])
                                {
                                    SpriteBatch.Draw(m_texture2D, m_cuspPoint, null, scheme.BorderColor, 0, m_texturePos, ratio, SpriteEffects.None, 0);
                                }
                            }
                        }
                        // Cleared only after every cusp has been tested, so later calls take the
                        // cached branch.
                        wideRoadData.NeedUpdate = false;
                    }
                    else
                    {
                        for (int i = 0; i < wideRoadData.CuspIndex.Length; i++)
                        {

                            if (wideRoadData.HiddenInfo[i] && !wideRoadData.CoveredInfo[i])
                            {
                                VertexPosition point = wideRoadData.Points[wideRoadData.CuspIndex[i]];
                                m_cuspPoint.X = point.Position.X;
                                m_cuspPoint.Y = point.Position.Y;
                                SpriteBatch.Draw(m_texture2D, m_cuspPoint, null, scheme.BorderColor, 0, m_texturePos, ratio, SpriteEffects.None, 0);
                            }
                        }
                    }
                    // Ends the custom batch and reopens one with default settings, leaving the
                    // SpriteBatch begun as it was on entry.
                    SpriteBatch.End();
                    
                    SpriteBatch.Begin();
                }
            }
        }

        /// <summary>
        /// Body pass for wide schemes: fills WideRoadPoints in LineColor and stamps cusps at joints
        /// marked in HiddenInfo. It runs no range test itself, so Draw must already have filled
        /// HiddenInfo for this data.
        /// </summary>
        public override void DrawNoumenon(ViewLayerDataBase layerData)
        {
            GraphicsDevice device = GraphicsDevice;
            ColorSchemes.LineSchemeItem scheme = RoadSchemes[LayerDrawerBase.DesScale];
            m_effect.View = layerData.Host.ViewMatrix;
            WideRoadDataBase wideRoadData = layerData as WideRoadDataBase;
            // Thin schemes were fully drawn as lines by Draw, so nothing is drawn here for them.
            if (scheme.BorderWidth > 1 || scheme.LineWidth > 1)
            {
                if (wideRoadData.Points.Length > 0)
                {
                    m_effect.DiffuseColor = scheme.LineColor.ToVector3();
                    m_effect.Techniques[0].Passes[0].Apply();
                    device.DrawUserIndexedPrimitives(
                       PrimitiveType.TriangleList, wideRoadData.WideRoadPoints, 0,
                       wideRoadData.WideRoadPoints.Length, wideRoadData.WideRoadDrawIndex, 0,
                       wideRoadData.WideRoadDrawIndex.Length / 3);
                    SpriteBatch.End();
                    
                    m_spriteEffect.View = layerData.Host.ViewMatrix;
                    m_spriteEffect.DiffuseColor = scheme.LineColor.ToVector3();
                    SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, RasterizerState.CullNone, m_spriteEffect);
                    // Body cusps are sized to the road's LineWidth rather than its BorderWidth.
                    float ratio = (float)wideRoadData.LineWidth / m_texture2D.Width;

                    for (int i = 0; i < wideRoadData.CuspIndex.Length; i++)
                    {
                        // CoveredInfo is not consulted here, so every joint marked in HiddenInfo
                        // gets a body sprite.
                        if (wideRoadData.HiddenInfo[i])
                        {
                            VertexPosition point = wideRoadData.Points[wideRoadData.CuspIndex[i]];
                            m_cuspPoint.X = point.Position.X;
                            m_cuspPoint.Y = point.Position.Y;
                            SpriteBatch.Draw(m_texture2D, m_cuspPoint, null, scheme.LineColor, 0.0f, m_texturePos, ratio, SpriteEffects.None, 0);
                        }
                    }
                    SpriteBatch.End();

                    SpriteBatch.Begin();

                }
            }            
        }

        /// <summary>
        /// Variant driven by an explicit view matrix instead of the host's; widths come straight
        /// from the scheme and are rescaled by the ratio between the camera's level and the layer's
        /// level.
        /// </summary>
        public override void Draw(ViewLayerDataBase layerData,Matrix viewMatrix)
        {
            GraphicsDevice device = GraphicsDevice;
            ColorSchemes.LineSchemeItem scheme = RoadSchemes[LayerDrawerBase.DesScale];
            m_effect.View = viewMatrix;
            WideRoadDataBase wideRoadData = layerData as WideRoadDataBase;

            //暂时当路宽度小于2时用原来的绘制方法
            if (scheme.BorderWidth <= 1 && scheme.LineWidth <= 1)
            {
                m_effect.DiffuseColor = scheme.LineColor.ToVector3();

                m_effect.Techniques[0].Passes[0].Apply();

                if (wideRoadData.Points.Length > 0)
                {
                    device.DrawUserIndexedPrimitives(
                       PrimitiveType.LineList, wideRoadData.Points, 0,
                       wideRoadData.Points.Length, wideRoadData.DrawIndex, 0,
                       wideRoadData.DrawIndex.Length / 2);
                }
            }
            else
            {
                if (wideRoadData.IsFresh)
                {
                    LevelInfo thisInfo = TeleRule.Levels[Camerist.Level];
                    LevelInfo layInfo = TeleRule.Levels[layerData.Host.Level];

                    // Integer division of the two levels' LatBlockWidth values, e.g. 400 over 100
                    // gives 4, which multiplies the zoom ratio; 150 over 100 truncates to 1.
                    int ratio = thisInfo.LatBlockWidth / layInfo.LatBlockWidth;
                    double boardWidth = scheme.BorderWidth;
                    double lineWidth = scheme.LineWidth;
                    double camRatio = Camerist.CameraZoomRatio * ratio;
                    wideRoadData.PrepareToDraw(lineWidth, boardWidth, camRatio);
                }

                if (wideRoadData.Points.Length > 0)
                {
                    m_effect.DiffuseColor = scheme.BorderColor.ToVector3();

                    m_effect.Techniques[0].Passes[0].Apply();
                    device.DrawUserIndexedPrimitives(
                        PrimitiveType.TriangleList, wideRoadData.FigurePoints, 0,
                        wideRoadData.FigurePoints.Length, wideRoadData.WideRoadDrawIndex, 0,
                        wideRoadData.WideRoadDrawIndex.Length / 3);

                    SpriteBatch.End();

                    m_spriteEffect.View = viewMatrix;
                    m_spriteEffect.DiffuseColor = scheme.BorderColor.ToVector3();
                    SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, RasterizerState.CullNone, m_spriteEffect);
                    float ratio = (float)wideRoadData.BorderWidth / m_texture2D.Width;

                    if (wideRoadData.NeedUpdate)
                    {
                        wideRoadData.HiddenInfo = new bool[wideRoadData.CuspIndex.Length];
                        LevelInfo levelInfo = TeleRule.Levels[wideRoadData.Host.Level];
                        for (int i = 0; i < wideRoadData.CuspIndex.Length; i++)
                        {
                            VertexPosition point = wideRoadData.Points[wideRoadData.CuspIndex[i]];
                            m_cuspPoint.X = point.Position.X;
                            m_cuspPoint.Y = point.Position.Y;
                            // Same range test as the other Draw, but CoveredInfo is ignored, so
                            // every in-range cusp gets a border sprite.
                            if (LevelHelper.JudgeInRange(wideRoadData.Host.LBLong, wideRoadData.Host.LBLat, m_cuspPoint.X, m_cuspPoint.Y / MERCATOR_MAX_COOR_Y, levelInfo, Map.Screen.MapLBLong, Map.Screen.MapLBLat, Map.Screen.MapRTLong, Map.Screen.MapRTLat))
                            {
                                wideRoadData.HiddenInfo[i] = true;
                                SpriteBatch.Draw(m_texture2D, m_cuspPoint, null, scheme.BorderColor, 0, m_texturePos, ratio, SpriteEffects.None,0);
                            }
                        }
                        wideRoadData.NeedUpdate = false;
                    }
                    else
                    {
                        for (int i = 0; i < wideRoadData.CuspIndex.Length; i++)
                        {
                            if (wideRoadData.HiddenInfo[i])
                            {
                                VertexPosition point = wideRoadData.Points[wideRoadData.CuspIndex[i]];
                                m_cuspPoint.X = point.Position.X;
                                m_cuspPoint.Y = point.Position.Y;
                                SpriteBatch.Draw(m_texture2D, m_cuspPoint, null, scheme.BorderColor, 0, m_texturePos,ratio, SpriteEffects.None,0);
                            }
                        }
                    }
                    SpriteBatch.End();

                    SpriteBatch.Begin();
                }
            }
        }
        /// <summary>
        /// Creates both effects, loads the cusp texture and hooks projection updates; draw methods
        /// depend on all of these.
        /// </summary>
        public override void LoadContentCore()
        {
            m_effect = new BasicEffect(GraphicsDevice);
            // Initial view looks down the Z axis from height 240; each draw call replaces View.
            m_effect.View = Matrix.CreateLookAt(new Vector3(0, 0, 240), Vector3.Zero, Vector3.Up);
            m_effect.Projection = Camerist.GetProjectionMatrix();
            m_effect.World = Matrix.Identity;
            m_effect.DiffuseColor = Color.Blue.ToVector3();

            m_spriteEffect = new BasicEffect(GraphicsDevice);
            m_spriteEffect.View = Matrix.CreateLookAt(new Vector3(0, 0, 240), Vector3.Zero, Vector3.Up);
            m_spriteEffect.Projection = Camerist.GetProjectionMatrix();
            m_spriteEffect.World = Matrix.Identity;
            m_spriteEffect.TextureEnabled = true;
            m_texture2D = Content.Load<Texture2D>("Road/Cusp");
            // Integer halves of the texture size, so an odd width is rounded down, e.g. 25 gives
            // 12.
            m_texturePos = new Vector2(m_texture2D.Bounds.Width / 2, m_texture2D.Bounds.Height / 2);

            // Orientation changes and screen resizes both alter the projection, so each handler
            // recomputes it and copies it to the sprite effect.
            m_map.Orientated += delegate(object o, EventArgs e)
            {
                m_effect.Projection = m_camerist.GetProjectionMatrix();
                m_spriteEffect.Projection = m_effect.Projection;
            };

            m_map.Screen.ScreenSizeChanged += delegate(object o, EventArgs e)
            {
                m_effect.Projection = m_camerist.GetProjectionMatrix();
                m_spriteEffect.Projection = m_effect.Projection;
            };
        }
        /// <summary>
        /// 设置地图样式（日间，夜间等，回调方法）
        /// </summary>
        /// <param name="styleMode">地图样式</param>
        public override void SetStyleMode(StyleMode styleMode)
        {
            // Only Day and Night switch tables; any other mode keeps the current one.
            switch (styleMode)
            {
                case StyleMode.Day:
                    RoadSchemes = RoadDaySchemes;
                    break;
                case StyleMode.Night:
                    RoadSchemes = RoadNightSchemes;
                    break;
                default:
                    break;
            }
        }
    }
}
