using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Constant
{
    /// <summary>
    /// Colours of the phone's own controls, for drawn controls that look like them.
    /// </summary>
    public static class PhoneConstant
    {
        /// <summary>
        /// A pressed button is filled with the dark theme's foreground colour.
        /// </summary>
        public static readonly Color ButtonPressedColor = Color.White;
    }
}
