/*
 * Draws the point labels of map blocks into the sprite batch, block by block. For each block it
 * draws POI icons first, then label and subway-entrance text, then road-number text, then
 * Text5Datas text. Each item is filtered by a scale bit for the current map scale and placed on
 * screen through LevelHelper and the map screen converter. An item is skipped if its box misses
 * the client rectangle or overlaps a box already drawn in this call. m_DistinctRecs holds those
 * boxes, so earlier items win space over later ones. m_StationList links skipped 0x4900 icons to
 * the entrance text at the same position. Text whose texture is not ready is queued and drawn on a
 * later frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Phone.Info;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public partial class MarkDrawer : LayerDrawerBase
    {
        #region 构造函数
        public MarkDrawer(Map map, RegularCameristBase camerist, TeleLayerType type)
            : base(map, camerist, type)
        {
            // The day tables are used until SetStyleMode picks otherwise.
            this.m_poiDayTextureTable = POITextureTable.DayTextureTable;
            this.m_poiNightTextureTable = POITextureTable.NightTextureTable;
            this.m_poiTextureTable = this.m_poiDayTextureTable;
            this.m_textureQueue = TextureQueue.GetInstance();
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Boxes drawn so far in the current DrawMark call. The list is cleared when the call
        /// starts and is shared by every block and every item group, which is why draw order
        /// decides priority.
        /// </summary>
        private List<RectangleF> m_DistinctRecs = new List<RectangleF>();
        /// <summary>
        /// Icon positions of 0x4900 icons that were skipped as off-screen or overlapping; entrance
        /// texts at an equal TextPosition are then not drawn.
        /// </summary>
        private List<Vector2> m_StationList = new List<Vector2>();

        public void DrawMark(IEnumerable<ViewLayerDataBase> lstData, RenderTarget2D render, RectangleF clientRectangle)
        {
            this.m_DistinctRecs.Clear();
            this.m_StationList.Clear();
            // Each element of lstData is cast to MarkData as the loop runs.
            foreach (MarkData markData in lstData)
            {

                // Level and scale bit are worked out per block. iScaleId has one bit set for the
                // display scale: scale 2 gives 4, so an icon whose IconScale is 0x06 is shown and
                // one with 0x08 is not.
                var levelInfo = TeleRule.Levels[markData.Host.Level];
                var displayScale = ViewExtension.GetDisplayScale(this.Map.Screen.MapScale);
                var iScaleId = 1 << displayScale;

                #region 绘制ICON图标
                // 图标定位
                float x = 0, y = 0;
                Vector2 point = new Vector2();
                foreach (MarkIconDataItem markItem in markData.MarkIconDatas)
                {
                    if (markItem == null || (markItem.IconScale & iScaleId) == 0)
                    {
                        continue;
                    }
                    // The lambda passes the geographic coordinates to the screen converter, which
                    // writes the screen position into x and y by reference; the lines after this
                    // call read those values.
                    LevelHelper.LocateUnitPos(
                        markData.Host.X, markData.Host.Y, levelInfo,
                        markItem.IconPosition.X, markItem.IconPosition.Y,
                        (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                    // The icon box is 24 by 24, centred on the screen point: a point at (100, 50)
                    // gives a box from (88, 38) to (112, 62).
                    point = new Vector2(x - ICON_OFFSET, y - ICON_OFFSET);

                    RectangleF drawRange = new RectangleF(point.X, point.Y, ICON_MAX_SIZE, ICON_MAX_SIZE);
                    //绘制到渲染层
                    if (!clientRectangle.Intersects(drawRange))
                    {
                        // The key is checked only on the two skip paths, so a 0x4900 icon that is
                        // drawn leaves no entry, and its entrance text can still be drawn.
                        if (markItem.IconKey == 0x4900)
                        {
                            this.m_StationList.Add(markItem.IconPosition);
                        }
                        continue;
                    }
                    // The icon overlaps something drawn earlier in this call, so the earlier item
                    // keeps the space.
                    if (this.JudgeRectangle(this.m_DistinctRecs, drawRange))
                    {
                        if (markItem.IconKey == 0x4900)
                        {
                            this.m_StationList.Add(markItem.IconPosition);
                        }
                        continue;
                    }
                    // The texture is centred in the box using integer halves: a 16-pixel texture
                    // is inset by 4 pixels, and a 15-pixel one by 4 as well.
                    Texture2D cur_texture = this.m_poiTextureTable[markItem.IconKey];
                    this.SpriteBatch.Draw(
                        cur_texture,
                        new Vector2(point.X + (ICON_MAX_SIZE - cur_texture.Width) / 2, point.Y + (ICON_MAX_SIZE - cur_texture.Height) / 2),
                        Color.White);
                    //将绘制位置加入已绘制记录中
                    this.m_DistinctRecs.Add(drawRange);
                }
                #endregion

                #region 绘制地铁出入口的地铁线路类型纹理
                //绘制地铁出入口picture
                foreach (MarkTextDataItem textDataItem in markData.MarkTextDatas)
                {
                    // Text needs a scale byte of at least 32 as well as the current scale bit, so
                    // values 0 to 31 are never drawn.
                    if (textDataItem.TextScale < 32 || (textDataItem.TextScale & iScaleId) == 0)
                    {
                        continue;
                    }

                    // 文本图层
                    LevelHelper.LocateUnitPos(
                        markData.Host.X, markData.Host.Y, levelInfo,
                        textDataItem.TextPosition.X, textDataItem.TextPosition.Y,
                        (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                    // WordCount is the text length, so an empty text draws nothing.
                    if (textDataItem.WordCount == 0)
                    {
                        continue;
                    }

                    // Entrance text skips the client and overlap checks and is not recorded in
                    // m_DistinctRecs.
                    if (textDataItem.TextIconType == TextIconType.地铁出入口)
                    {
                        if (this.m_StationList.Contains(textDataItem.TextPosition))
                        {
                            continue;
                        }
                        // A single character is drawn from its prepared texture, centred on the
                        // point. Two characters are drawn directly with the road-number font at
                        // 0.8 scale, offset from the icon box corner. Any other length draws
                        // nothing.
                        if (textDataItem.WordCount == 1)
                        {
                            point = new Vector2(x - textDataItem.TextWidth / 2f, y - textDataItem.TextHeight / 2f);
                            this.DrawText(
                                textDataItem,
                                point,
                                Color.White);
                        }
                        else if (textDataItem.WordCount == 2)
                        {
                            this.SpriteBatch.DrawString(
                                GlobalXNAResource.RoadNumFont,
                                textDataItem.Text,
                                new Vector2(x + 0.5f + 2 - ICON_OFFSET, y + 2 - ICON_OFFSET),
                                Color.White,
                                0,
                                Vector2.Zero,
                                0.8f,
                                SpriteEffects.None,
                                0);
                        }
                        continue;
                    }


                    // 计算点位置
                    switch (textDataItem.Orientation)
                    {
                    // Orientation places the text box beside the icon, ICON_OFFSET away from it.
                    // For an anchor at (100, 50) and a 40 by 16 text, Right gives (112, 42), Left
                    // (48, 42), Up (80, 22) and Down (80, 62).
                    case TextOrientation.Right:
                        point = new Vector2(x + ICON_OFFSET, y - textDataItem.TextHeight / 2);
                        break;
                    case TextOrientation.Left:
                        point = new Vector2(x - textDataItem.TextWidth - ICON_OFFSET, y - textDataItem.TextHeight / 2);
                        break;
                    case TextOrientation.Up:
                        point = new Vector2(x - textDataItem.TextWidth / 2, y - textDataItem.TextHeight - ICON_OFFSET);
                        break;
                    case TextOrientation.Down:
                        point = new Vector2(x - textDataItem.TextWidth / 2, y + ICON_OFFSET);
                        break;
                    default:
                        throw new ArgumentNullException();
                    }


                    RectangleF drawRange = new RectangleF(point.X, point.Y, textDataItem.TextWidth, textDataItem.TextHeight);
                    //绘制到渲染层
                    if (!clientRectangle.Intersects(drawRange) || this.JudgeRectangle(this.m_DistinctRecs, drawRange))
                    {
                        continue;
                    }

                    // The box is recorded before the texture state is checked, so text still
                    // waiting for its texture keeps its space on this frame.
                    this.m_DistinctRecs.Add(drawRange);

                    // Icon-style text is drawn untinted; other text takes the dark or light colour
                    // of the current style mode.
                    if (ViewExtension.IsIcon(textDataItem.TextIconType))
                    {
                        this.DrawIconText(textDataItem, point);
                    }
                    else if (ViewExtension.IsDark(textDataItem.TextIconType))
                    {
                        this.DrawText(textDataItem, point, this.m_darkColor);
                    }
                    else
                    {
                        this.DrawText(textDataItem, point, this.m_lightColor);
                    }
                }

                #endregion

                #region 绘制高速、国道、省道道路编号

                foreach (var text1Item in markData.Text1Datas)
                {
                    if (text1Item.TextScale < 32 || (text1Item.TextScale & iScaleId) == 0)
                    {
                        continue;
                    }

                    LevelHelper.LocateUnitPos(
                        markData.Host.X, markData.Host.Y, levelInfo,
                        text1Item.TextPosition.X, text1Item.TextPosition.Y,
                        (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                    // Text of this type is drawn centred with no visibility or overlap check and
                    // is not recorded, so it never blocks other items.
                    if (text1Item.TextIconType == TextIconType.敏感岛屿)
                    {
                        this.DrawText(text1Item, new Vector2(x - text1Item.TextWidth / 2, y - text1Item.TextHeight / 2), this.m_darkColor);
                        continue;
                    }

                    // Regular road numbers are drawn as one centred box, like the other text
                    // groups.
                    if (text1Item.Regular)
                    {
                        point = new Vector2(
                            x - text1Item.TextWidth / 2,
                            y - text1Item.TextHeight / 2);


                        RectangleF drawRange = new RectangleF(point.X, point.Y, text1Item.TextWidth, text1Item.TextHeight);
                        //绘制到渲染层
                        if (!clientRectangle.Intersects(drawRange) || this.JudgeRectangle(this.m_DistinctRecs, drawRange))
                        {
                            continue;
                        }

                        this.m_DistinctRecs.Add(drawRange);

                        if (ViewExtension.IsIcon(text1Item.TextIconType))
                        {
                            this.DrawIconText(text1Item, point);
                        }
                        else if (ViewExtension.IsDark(text1Item.TextIconType))
                        {
                            this.DrawText(text1Item, point, this.m_darkColor);
                        }
                        else
                        {
                            this.DrawText(text1Item, point, this.m_lightColor);
                        }

                        continue;
                    }

                    // 高速国道，非水平方向，需要计算特殊位置
                    int isCut = 0;
                    // Non-regular road numbers are laid out one character per entry in
                    // WordPositions. This first pass only asks whether any character lands in the
                    // client rectangle; if none does, the item is skipped.
                    for (int i = 0; i < text1Item.WordCount; i++)
                    {
                        LevelHelper.LocateUnitPos(
                            markData.Host.X, markData.Host.Y, levelInfo,
                            text1Item.WordPositions[i].X, text1Item.WordPositions[i].Y,
                            (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                        point = new Vector2(
                            x - text1Item.TextWidth / 2,
                            y - text1Item.TextHeight / 2);


                        RectangleF rectRange = new RectangleF(point.X, point.Y, ROAD_TEXT_WIDTH, ROAD_TEXT_HEIGHT);
                        if (clientRectangle.Intersects(rectRange))
                        {
                            isCut++;
                            break;
                        }
                    }

                    // 不刷新文字纹理
                    if (isCut == 0)
                    {
                        continue;
                    }

                    // The second pass counts characters whose 20 by 24 box is free, stopping at
                    // the first overlap. Drawing goes ahead only when every character is free, so
                    // a number is never shown in part.
                    isCut = 0;
                    //判断两个字是否有一个字可以绘制
                    for (int i = 0; i < text1Item.WordCount; i++)
                    {
                        LevelHelper.LocateUnitPos(
                            markData.Host.X, markData.Host.Y, levelInfo,
                            text1Item.WordPositions[i].X, text1Item.WordPositions[i].Y,
                            (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                        point = new Vector2(
                            x - (ROAD_TEXT_WIDTH / 2), // 单字宽度，20，单字没有扭转
                            y - (ROAD_TEXT_HEIGHT / 2));// 单字高度，24

                        if (this.JudgeRectangle(this.m_DistinctRecs, new RectangleF(point.X, point.Y, ROAD_TEXT_WIDTH, ROAD_TEXT_HEIGHT)))
                        {
                            break;
                        }
                        isCut++;
                    }

                    // 不刷新文字纹理
                    if (isCut != text1Item.WordCount)
                    {
                        continue;
                    }

                    // The third pass records each character box and draws the i-th 20-pixel slice
                    // of the text texture; the character at index 1 uses source columns 20 to 40.
                    for (int i = 0; i < text1Item.WordCount; i++)
                    {
                        LevelHelper.LocateUnitPos(
                            markData.Host.X, markData.Host.Y, levelInfo,
                            text1Item.WordPositions[i].X, text1Item.WordPositions[i].Y,
                            (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                        point = new Vector2(
                           x - (ROAD_TEXT_WIDTH / 2), // 单字宽度，20，单字没有扭转
                           y - (ROAD_TEXT_HEIGHT / 2));// 单字高度，24
                        this.m_DistinctRecs.Add(new RectangleF(point.X, point.Y, ROAD_TEXT_WIDTH, ROAD_TEXT_HEIGHT));
                        this.DrawText(
                            text1Item,
                            point,
                            new Rectangle(i * ROAD_TEXT_WIDTH, 0, ROAD_TEXT_WIDTH, ROAD_TEXT_HEIGHT),
                            this.m_darkColor);
                    }
                }



                #endregion

                #region 绘制岛屿敏感度纹理
                // 高速，国道，地铁线路编号
                foreach (var text5Item in markData.Text5Datas)
                {
                    // Same scale filter as the other text groups.
                    if (text5Item.TextScale < 32 || (text5Item.TextScale & iScaleId) == 0)
                    {
                        continue;
                    }

                    LevelHelper.LocateUnitPos(
                        markData.Host.X, markData.Host.Y, levelInfo,
                        text5Item.TextPosition.X, text5Item.TextPosition.Y,
                        (longValue, latValue) => this.Map.Screen.ConvertGeoCoordinateToScreen2DXY(longValue, latValue, ref x, ref y));

                    // Handled as in the road-number loop: drawn centred with no checks and not
                    // recorded.
                    if (text5Item.TextIconType == TextIconType.敏感岛屿)
                    {
                        this.DrawText(text5Item, new Vector2(x - text5Item.TextWidth / 2, y - text5Item.TextHeight / 2), this.m_darkColor);
                        continue;
                    }
                    point = new Vector2(x - text5Item.TextWidth / 2, y - text5Item.TextHeight / 2);

                    RectangleF drawRange = new RectangleF(point.X, point.Y, text5Item.TextWidth, text5Item.TextHeight);
                    //绘制到渲染层
                    if (!clientRectangle.Intersects(drawRange) || this.JudgeRectangle(this.m_DistinctRecs, drawRange))
                    {
                        continue;
                    }

                    this.m_DistinctRecs.Add(drawRange);

                    if (ViewExtension.IsIcon(text5Item.TextIconType))
                    {
                        this.DrawIconText(text5Item, point);
                    }
                    else if (ViewExtension.IsDark(text5Item.TextIconType))
                    {
                        this.DrawText(text5Item, point, this.m_darkColor);
                    }
                    else
                    {
                        this.DrawText(text5Item, point, this.m_lightColor);
                    }
                }
                #endregion

            }
        }

        /// <summary>
        /// A linear scan that reports whether the box intersects any recorded box. An empty list
        /// gives false, so the first item in a call always passes.
        /// </summary>
        private bool JudgeRectangle(List<RectangleF> lstRecs, RectangleF rec)
        {
            foreach (RectangleF recommand in lstRecs)
            {
                if (recommand.Intersects(rec))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws only when the texture is Ready. A Null state queues the item for texture
        /// preparation and draws nothing this frame. Preparing also draws nothing and does not
        /// queue the item again.
        /// </summary>
        private void DrawText(TextItemBase textItem, Vector2 position, Color color)
        {
            switch (textItem.TextureState)
            {
            case TextureState.Null:
                this.m_textureQueue.TryEnQueue(textItem);
                break;
            case TextureState.Ready:
                this.SpriteBatch.Draw(textItem.Texture,
                            position,
                            color);
                break;
            case TextureState.Preparing:
                break;
            }
        }

        // 绘制ICON
        private void DrawIconText(TextItemBase textItem, Vector2 position)
        {
            // Same state handling as DrawText, but always with Color.White, so icon textures keep
            // their own colours.
            switch (textItem.TextureState)
            {
            case TextureState.Null:
                this.m_textureQueue.TryEnQueue(textItem);
                break;
            case TextureState.Ready:
                this.SpriteBatch.Draw(textItem.Texture, position, Color.White);
                break;
            case TextureState.Preparing:
                break;
            }
        }

        /// <summary>
        /// Variant that draws only the given source rectangle of the texture; used for single
        /// road-number characters.
        /// </summary>
        private void DrawText(TextItemBase textItem, Vector2 position, Rectangle rectangle, Color color)
        {
            switch (textItem.TextureState)
            {
            case TextureState.Null:
                this.m_textureQueue.TryEnQueue(textItem);
                break;
            case TextureState.Ready:
                this.SpriteBatch.Draw(
                    textItem.Texture,
                    position,
                    rectangle,
                    color);
                break;
            case TextureState.Preparing:
                break;
            }
        }
        #endregion
    }
}
