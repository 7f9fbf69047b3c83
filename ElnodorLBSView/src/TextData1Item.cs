#region Using directives

using System.Windows;
using Microsoft.Xna.Framework;

#endregion

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 数据来自textdata1的一个item
    /// </summary>
    public class TextData1Item : TextItemBase
    {
        /// <summary>
        /// 文字排列方式  true-水平   false-垂直
        /// </summary>
        public bool Regular
        {
            // true lays the text out horizontally, false vertically.
            get;
            set;
        }

        /// <summary>
        /// 绘制每个字符的位置
        /// </summary>
        public Vector2[] WordPositions
        {
            // One position per character. The auto-property keeps the assigned array reference,
            // including null.
            get;
            set;
        }
    }
}
