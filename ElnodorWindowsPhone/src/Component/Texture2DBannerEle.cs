/*
 * Shows a texture in a banner at its own pixel size, untinted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 图标条目元素
    /// </summary>
    public class Texture2DBannerEle : BannerEle
    {
        public Texture2DBannerEle(BannerItem bannerItem, Texture2D texture)
            : base(bannerItem)
        {
            Texture = texture;
        }

        public Texture2D Texture { get; private set; }

        public override Vector2 Size
        {
            // Sized by the texture, so a null texture throws here.
            get { return new Vector2(Texture.Width, Texture.Height); }
        }

        public override void Draw(Vector2 position)
        {
            // White keeps the texture's colours and draws its top-left at position.
            GlobalXNAResource.SpriteBatch.Draw(Texture, position, Color.White);
        }
    }
}
