using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 提示器：PromptComponent 在地图上绘制并点击测试的一个提示。
    /// </summary>
    public abstract class AbstractPrompter
    {
        /// <summary>
        /// The map screen, set when the prompter is registered.
        /// </summary>
        internal Screen Screen { get; set; }

        public abstract void Draw(GameTimerEventArgs e);

        public abstract bool NeedRedraw();

        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Whether the prompter takes a tap at the screen position.
        /// </summary>
        public abstract bool Hit(Vector2 position);
    }
}
