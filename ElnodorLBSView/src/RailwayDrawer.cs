/*
 * Draws layers backed by RailwayDataBase, choosing per scale between plain one-pixel lines and
 * wide textured strips. At construction, InitializeSchemes turns each day and each night
 * LineSchemeItem into a 16x16 color table. Draw looks up the scheme and table for DesScale in the
 * active pair of dictionaries, and turns the table into a Texture2D the first time it is used.
 * SetStyleMode swaps the active pair and disposes the cached textures so they are rebuilt in the
 * new colors. LoadContentCore must run before Draw, because it creates the BasicEffect.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;
using static Elnodor.LBS.View.ColorSchemes;

#endregion

namespace Elnodor.LBS.View
{
    public class RailwayDrawer : LayerDrawerBase
    {
        /// <summary>
        /// Side length of the square pattern texture; style values are read 16 bits wide to match
        /// it.
        /// </summary>
        public const int TEXTURE_WIDTH = 16;
        /// <summary>
        /// Keeps a single bit after a style value has been shifted.
        /// </summary>
        static readonly int s_iAndValue = 1;

        Dictionary<Int32, Color[]> RailwayDayTextures = new Dictionary<int, Color[]>();
        Dictionary<Int32, LineSchemeItem> RailwayDaySchemes = new Dictionary<int, LineSchemeItem>();
        Dictionary<Int32, Color[]> RailwayNightTextures = new Dictionary<int, Color[]>();
        Dictionary<Int32, LineSchemeItem> RailwayNightSchemes = new Dictionary<int, LineSchemeItem>();

        /// <summary>
        /// The active scheme and color-table dictionaries. Each points at either the day or the
        /// night set, and SetStyleMode switches them together.
        /// </summary>
        Dictionary<Int32, LineSchemeItem> RailwaySchemes;
        Dictionary<Int32, Color[]> RailwayTextures;
        BasicEffect m_effect = null;
        /// <summary>
        /// Textures built from the active color tables, keyed by scale; the cache is emptied on
        /// every day or night switch.
        /// </summary>
        Dictionary<Int32, Texture2D> m_texture2DCollection = new Dictionary<Int32, Texture2D>();
        Map m_map = null;
        RegularCameristBase m_camerist = null;

        private void InitializeSchemes()
        {
            TeleLayerType type = base.m_teleLayerType;
            Dictionary<Int32, LineSchemeItem> lineDayScheme = DaySchemes.GetLineScheme(type);
            this.RailwayDaySchemes = lineDayScheme;
            Dictionary<Int32, Color[]> dayResultColorTable = new Dictionary<Int32, Color[]>();

            // Each table is stored row by row, at index row*16+column. A style's bits select
            // columns, most significant bit first, so bit 15 gives column 0 and bit 0 gives column
            // 15. Entries never written keep the all-zero default Color, which is transparent.
            foreach (var item in lineDayScheme)
            {
                LineSchemeItem schmeItem = item.Value;
                Color[] pColorTable = null;
                int[] aOneByteMask = new int[TEXTURE_WIDTH];

                if (schmeItem.BorderIsVisible)
                {
                    Byte borderWidth = schmeItem.BorderWidth;
                    pColorTable = new Color[TEXTURE_WIDTH * TEXTURE_WIDTH];
                    int m_iBorderWidthRatio = TEXTURE_WIDTH / borderWidth;

                    for (int i = 0; i < TEXTURE_WIDTH; i++)
                    {
                        // Example: a BorderStyle of 0xF0F0 selects columns 0-3 and 8-11, and
                        // 0xFFFF selects every column.
                        aOneByteMask[i] = (schmeItem.BorderStyle >> (TEXTURE_WIDTH - 1 - i)) & s_iAndValue;
                    }
                    // The border color fills every row of each selected column, so the border
                    // covers the full texture height.
                    for (int i = 0; i < TEXTURE_WIDTH; i++)
                    {
                        int baseGIndex = i * TEXTURE_WIDTH;
                        for (int j = 0; j < TEXTURE_WIDTH; j++)
                        {
                            if (aOneByteMask[j] != 0)
                            {
                                pColorTable[baseGIndex + j] = schmeItem.BorderColor;
                            }
                        }
                    }
                }

                if (schmeItem.LineIsVisible)
                {

                    Byte width = schmeItem.LineWidth;
                    // The line mask overwrites the border mask, so the line color goes only where
                    // LineStyle has its bit set.
                    for (int i = 0; i < TEXTURE_WIDTH; i++)
                    {
                        aOneByteMask[i] = (schmeItem.LineStyle >> (TEXTURE_WIDTH - 1 - i)) & s_iAndValue;
                    }

                    // Without a visible border, the line fills all 16 rows of its selected
                    // columns.
                    if (pColorTable == null)
                    {
                        pColorTable = new Color[TEXTURE_WIDTH * TEXTURE_WIDTH];
                        for (int i = 0; i < TEXTURE_WIDTH; i++)
                        {
                            int baseGIndex = i * TEXTURE_WIDTH;
                            for (int j = 0; j < TEXTURE_WIDTH; j++)
                            {
                                if (aOneByteMask[j] != 0)
                                {
                                    pColorTable[baseGIndex + j] = schmeItem.LineColor;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With a border, the line takes a centered band of rows scaled by
                        // 16/BorderWidth. For BorderWidth 4 and LineWidth 2, the ratio is 4 and
                        // baseBegin is (4-2)*4/2 = 4, so rows 4 through 11 get the line color and
                        // rows 0-3 and 12-15 keep the border.
                        int m_iBorderWidthRatio = TEXTURE_WIDTH / schmeItem.BorderWidth;
                        int baseBegin = (schmeItem.BorderWidth - width) * m_iBorderWidthRatio / 2;
                        for (int i = baseBegin; i < baseBegin + width * m_iBorderWidthRatio; i++)
                        {
                            int baseGIndex = i * TEXTURE_WIDTH;
                            for (int j = 0; j < TEXTURE_WIDTH; j++)
                            {
                                if (aOneByteMask[j] != 0)
                                {
                                    pColorTable[baseGIndex + j] = schmeItem.LineColor;
                                }
                            }
                        }
                    }
                }
                dayResultColorTable.Add(item.Key, pColorTable);
            }
            this.RailwayDayTextures = dayResultColorTable;

            var lineNightSchemes = NightSchemes.GetLineScheme(type);
            this.RailwayNightSchemes = lineNightSchemes;
            Dictionary<Int32, Color[]> nightResultColorTable = new Dictionary<Int32, Color[]>();

            // The night tables are built by the same steps as the day tables above, using the
            // night schemes.
            foreach (var item in lineNightSchemes)
            {
                LineSchemeItem schmeItem = item.Value;
                Color[] pColorTable = null;
                int[] aOneByteMask = new int[TEXTURE_WIDTH];

                if (schmeItem.BorderIsVisible)
                {
                    Byte borderWidth = schmeItem.BorderWidth;
                    pColorTable = new Color[TEXTURE_WIDTH * TEXTURE_WIDTH];
                    int m_iBorderWidthRatio = TEXTURE_WIDTH / borderWidth;

                    for (int i = 0; i < TEXTURE_WIDTH; i++)
                    {
                        aOneByteMask[i] = (schmeItem.BorderStyle >> (TEXTURE_WIDTH - 1 - i)) & s_iAndValue;
                    }
                    for (int i = 0; i < TEXTURE_WIDTH; i++)
                    {
                        int baseGIndex = i * TEXTURE_WIDTH;
                        for (int j = 0; j < TEXTURE_WIDTH; j++)
                        {
                            if (aOneByteMask[j] != 0)
                            {
                                pColorTable[baseGIndex + j] = schmeItem.BorderColor;
                            }
                        }
                    }
                }

                if (schmeItem.LineIsVisible)
                {

                    Byte width = schmeItem.LineWidth;
                    for (int i = 0; i < TEXTURE_WIDTH; i++)
                    {
                        aOneByteMask[i] = (schmeItem.LineStyle >> (TEXTURE_WIDTH - 1 - i)) & s_iAndValue;
                    }

                    if (pColorTable == null)
                    {
                        pColorTable = new Color[TEXTURE_WIDTH * TEXTURE_WIDTH];
                        for (int i = 0; i < TEXTURE_WIDTH; i++)
                        {
                            int nBaseGIndex = i * TEXTURE_WIDTH;
                            for (int j = 0; j < TEXTURE_WIDTH; j++)
                            {
                                if (aOneByteMask[j] != 0)
                                {
                                    pColorTable[nBaseGIndex + j] = schmeItem.LineColor;
                                }
                            }
                        }
                    }
                    else
                    {
                        int m_iBorderWidthRatio = TEXTURE_WIDTH / schmeItem.BorderWidth;
                        int baseBegin = (schmeItem.BorderWidth - width) * m_iBorderWidthRatio / 2;
                        for (int i = baseBegin; i < baseBegin + width * m_iBorderWidthRatio; i++)
                        {
                            int baseGIndex = i * TEXTURE_WIDTH;
                            for (int j = 0; j < TEXTURE_WIDTH; j++)
                            {
                                if (aOneByteMask[j] != 0)
                                {
                                    pColorTable[baseGIndex + j] = schmeItem.LineColor;
                                }
                            }
                        }
                    }
                }
                nightResultColorTable.Add(item.Key, pColorTable);

            }
            this.RailwayNightTextures = nightResultColorTable;
            // Day mode is active until SetStyleMode selects night.
            this.RailwaySchemes = RailwayDaySchemes;
            this.RailwayTextures = RailwayDayTextures;

        }
        public RailwayDrawer(Map map, RegularCameristBase camerist, TeleLayerType type)
            : base(map, camerist, type)
        {
            m_map = map;
            m_camerist = camerist;
            // Color tables are built here; textures need the graphics device and are created
            // later, in Draw.
            this.InitializeSchemes();
        }
        public override void Draw(ViewLayerDataBase layerData)
        {
            GraphicsDevice device = this.GraphicsDevice;
            // The sampler and blend states are saved so the textured path can restore them after
            // drawing.
            SamplerState preSamplerState = device.SamplerStates[0];
            BlendState preBlendState = device.BlendState;
        
            // The layer host's view matrix replaces the one set in LoadContentCore on every call.
            m_effect.View = layerData.Host.ViewMatrix;
            
            RailwayDataBase data = layerData as RailwayDataBase;
            // DesScale has to be a key of the active scheme dictionary, or the indexer throws
            // KeyNotFoundException.
            LineSchemeItem scheme = RailwaySchemes[DesScale];
            // When both widths are at most 1, a solid untextured line list is drawn. 行政界_省 always
            // takes the textured path, whatever its widths.
            if (scheme.BorderWidth <= 1 && scheme.LineWidth <= 1 && layerData.LayerType != TeleLayerType.行政界_省)
            {
                m_effect.TextureEnabled = false;
                m_effect.DiffuseColor = scheme.LineColor.ToVector3();
                m_effect.Techniques[0].Passes[0].Apply();
                if (data.Points.Length != 0)
                {
                    // The index count is halved to get the number of line segments.
                    device.DrawUserIndexedPrimitives<VertexPosition>(PrimitiveType.LineList, data.Points, 0, data.Points.Length, data.DrawIndex, 0, data.DrawIndex.Length / 2);
                }

            }
            else
            {
                // PointWrap repeats the 16x16 pattern without filtering between texels, and
                // AlphaBlend lets the transparent entries show what is drawn below.
                device.SamplerStates[0] = SamplerState.PointWrap;
                device.BlendState = BlendState.AlphaBlend;
                Color[] textures = RailwayTextures[DesScale];

                Texture2D texture;
                // Each scale's texture is created on first use and then reused from the cache until
                // the style changes.
                bool findTexture = m_texture2DCollection.TryGetValue(DesScale, out texture);
                if (!findTexture)
                {
                    // The height comes from the table size: 256 entries divided by 16 gives 16
                    // rows.
                    texture = new Texture2D(GraphicsDevice, TEXTURE_WIDTH, textures.Length / TEXTURE_WIDTH);
                    texture.SetData(textures);
                    m_texture2DCollection.Add(DesScale, texture);
                }
                m_effect.Texture = texture;
                m_effect.TextureEnabled = true;
                m_effect.Techniques[0].Passes[0].Apply();

                // The wide geometry is rebuilt only when the data reports IsFresh, using the
                // border width and the camera zoom ratio.
                if (data.IsFresh)
                {
                    double width = scheme.BorderWidth;
                    data.PrepareToDraw(width, Camerist.CameraZoomRatio);
                }

                if (data.Points.Length != 0)
                {
              
                    // Three indices make one triangle.
                    device.DrawUserIndexedPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList, data.WideRailwayPoints, 0, data.WideRailwayPoints.Length, data.WideRailwayDrawIndex, 0, data.WideRailwayDrawIndex.Length / 3);
                }
                
                // States are restored only on this path, because the thin-line path never changes
                // them.
                device.SamplerStates[0] = preSamplerState;
                device.BlendState = preBlendState;
            }

        }

        public override void LoadContentCore()
        {
            // Draw replaces the view set here. The projection comes from the camera and is
            // recomputed by the two handlers below.
            m_effect = new BasicEffect(this.GraphicsDevice);
            m_effect.View = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, this.GraphicsDevice.Viewport.Height / 2), Vector3.Zero, Vector3.Up);
            m_effect.Projection = Camerist.GetProjectionMatrix();
            m_effect.World = Matrix.Identity;
            m_effect.TextureEnabled = true;
            m_map.Orientated += (o, e) =>
            {
                m_effect.Projection = m_camerist.GetProjectionMatrix();
            };
            m_map.Screen.ScreenSizeChanged += (o, e) =>
            {
                m_effect.Projection = m_camerist.GetProjectionMatrix();
            };
        }

        public override void SetStyleMode(StyleMode styleMode)
        {
            // Each switch clears the texture cache, because the cache is keyed by scale alone and
            // would otherwise keep the previous mode's colors. Any other mode leaves the current
            // style in place.
            switch (styleMode)
            {
                case StyleMode.Day:
                    RailwaySchemes = RailwayDaySchemes;
                    RailwayTextures = RailwayDayTextures;
                    ClearTextureCache();
                    break;
                case StyleMode.Night:
                    RailwaySchemes = RailwayNightSchemes;
                    RailwayTextures = RailwayNightTextures;
                    ClearTextureCache();
                    break;
                default:
                    break;
            }
        }

        private void ClearTextureCache()
        {
            // Textures are disposed before the dictionary is cleared, which frees their graphics
            // resources; the empty cache then makes Draw create new ones.
            foreach (var cached in m_texture2DCollection.Values)
            {
                cached.Dispose();
            }
            m_texture2DCollection.Clear();
        }
    }
}
