/*
 * Holds MarkDrawer's layout constants and style state and switches that state between day and
 * night. SetStyleMode swaps the POI texture table and the light and dark text colours that
 * DrawMark reads on its next call. Until SetStyleMode is first called, both colours stay black.
 * The other two overrides do nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public partial class MarkDrawer : LayerDrawerBase
    {
        #region 字段
        private const int ICON_MAX_SIZE = 24; // 标注icon 最大尺寸24 * 24
        /// <summary>
        /// Half the icon size, 12. It centres a 24-pixel box on a point and is also the gap between
        /// an icon and its text.
        /// </summary>
        private const int ICON_OFFSET = ICON_MAX_SIZE / 2; // 标注icon 偏移量，以ICON本身为中心，在左右、上下增减ICON_OFFSET，
        private const int ROAD_TEXT_HEIGHT = 24; // 道路编号文字高度
        private const int ROAD_TEXT_WIDTH = 20; // 道路编号文字宽度
        private Dictionary<ushort, Texture2D> m_poiTextureTable;
        private Dictionary<ushort, Texture2D> m_poiDayTextureTable;
        private Dictionary<ushort, Texture2D> m_poiNightTextureTable;
        private TextureQueue m_textureQueue;
        private Color m_lightColor = Color.Black; //浅色
        private Color m_darkColor = Color.Black; // 深色

        #endregion

        #region 重载方法
        public override void SetStyleMode(StyleMode styleMode)
        {
            switch (styleMode)
            {
            case StyleMode.Day:
                this.m_lightColor = FontPalette.LightDayFontColor;
                this.m_darkColor = FontPalette.DarkDayFontColor;
                this.m_poiTextureTable = this.m_poiDayTextureTable;
                break;
            case StyleMode.Night:
                // Night mode uses one colour for both light and dark text.
                this.m_lightColor = FontPalette.NightFontColor;
                this.m_darkColor = FontPalette.NightFontColor;
                this.m_poiTextureTable = this.m_poiNightTextureTable;
                break;
            default:
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// 重载，不会调用
        /// </summary>
        public override void LoadContentCore()
        {
        }

        /// <summary>
        /// 重载，不会调用
        /// </summary>
        /// <param name="layerData"></param>
        public override void Draw(ViewLayerDataBase layerData)
        {
        }
        #endregion
    }
}
