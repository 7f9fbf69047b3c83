using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡左右按钮的样式：按钮底图、按钮图标及按下时的图标。
    /// </summary>
    public interface IBubbleButtonStyle
    {
        Texture2D LeftButtonTexture { get; }

        Texture2D LeftButtonCenterTexture { get; }

        Texture2D LeftButtonCenterPressTexture { get; }

        Texture2D RightButtonTexture { get; }

        Texture2D RightButtonCenterTexture { get; }

        Texture2D RightButtonCenterPressTexture { get; }

        /// <summary>
        /// Loads the style's textures; called when the bubbles load their content.
        /// </summary>
        void LoadButton(ContentManager content, GraphicsDevice device);
    }
}
