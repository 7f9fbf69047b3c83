/*
 * Event data that carries a single settable Point named Location.
 */
using System;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.GPS
{
    public sealed class JumpToMyLocationEventArgs:EventArgs
    {
        /// <summary>
        /// EVENT实体
        /// </summary>
        public Point Location
        {
            get;
            set;
        }
    }
}
