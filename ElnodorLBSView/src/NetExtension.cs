/*
 * Builds block request text. Each BlockId becomes "dataType.level.x.y", and a sequence of block
 * ids is joined with commas.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Elnodor.WindowsPhone;

#endregion

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 数据请求的拓展类
    /// </summary>
    public static class NetExtension
    {
        /// <summary>
        /// dataType.level.x.y,...
        /// </summary>
        public static String ToViewRequestString(this IEnumerable<BlockId> requestDatas, int dataType)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in requestDatas)
            {
                sb.Append(ToViewRequestString(item, dataType)).Append(',');
            }
            // An empty sequence leaves the builder empty, so the result is an empty string.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// dataType.level.x.y
        /// </summary>
        public static String ToViewRequestString(this BlockId blockId, int dataType)
        {
            return string.Format("{0}.{1}.{2}.{3}", dataType, blockId.Level, blockId.X, blockId.Y);
        }
    }
}
