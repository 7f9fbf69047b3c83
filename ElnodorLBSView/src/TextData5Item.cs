/*
 * A text item type that adds nothing to TextItemBase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public class TextData5Item : TextItemBase
    {
       
    }
}
