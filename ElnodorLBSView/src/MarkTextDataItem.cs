/*
 * Text item with a side that MarkDrawer uses to place it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public class MarkTextDataItem : TextItemBase
    {
        public TextOrientation Orientation { get; set; }
    }
}
