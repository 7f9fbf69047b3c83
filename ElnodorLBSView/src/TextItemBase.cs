/*
 * Shared text label data: content, map position, scale bitmask, box size, and a prepared texture
 * with its state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
   public class TextItemBase
    {
        public string Text { get; set; }
        public Vector2 TextPosition { get; set; }
        public byte TextScale { get; set; }
        public float TextWidth { get; set; }
        public float TextHeight { get; set; }
        public Texture2D Texture { get; set; }
        public TextureState TextureState { get; set; }
        public TextIconType TextIconType { get; set; }
        public int FontSize { get; set; }

        public int WordCount
        {
            get
            {
                // Counted in UTF-16 characters; MarkDrawer uses it to pick layouts and to slice
                // road-number textures.
                return this.Text.Length;
            }
        }
    }
}
