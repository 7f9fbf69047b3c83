/*
 * Adds nothing to BubbleSelectorBase and only offers both of its constructors: one makes a new
 * shape from a text generator, the other takes a shared shape.
 */
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 阴影气泡选择器：其气泡（ShadowBubble）带阴影。
    /// </summary>
    public abstract class ShadowBubblatorBase : BubbleSelectorBase
    {
        protected ShadowBubblatorBase(TextBlockTextGenerator textGenerator)
            : base(textGenerator)
        {
        }

        protected ShadowBubblatorBase(ButtonBubbleShape buttonBubble)
            : base(buttonBubble)
        {
        }
    }
}
