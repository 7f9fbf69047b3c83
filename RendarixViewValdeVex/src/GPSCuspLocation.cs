using System;
using Microsoft.Xna.Framework;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// This is a route point fixed at one map position. It is always enabled and is named "我的位置"
    /// until Name is set.
    /// </summary>
    public class GPSCuspLocation : ICuspLocation
    {
        #region 域

        #region 底层

        /// <summary>
        /// The XNA Point holds integers. X is read as longitude and Y as latitude.
        /// </summary>
        private Point m_location;

        #endregion

        #region 逻辑
        
        #endregion

        #endregion

        #region 构造

        public GPSCuspLocation(Point location)
        {
            m_location = location;
            Name = "我的位置";
        }

        #endregion

        #region 属性

        #region 值

        #region 底层

        public int LongValue
        {
            get 
            {
                return m_location.X;
            }
        }

        public int LatValue
        {
            get
            {
                return m_location.Y;
            }
        }

        public bool Enabled
        {
            get 
            {
                // This is always true, so this point can never be switched off.
                return true;
            }
        }

        public string Name
        {
            get;
            set;
        }

        #endregion

        #region 逻辑

        #endregion

        #endregion

        #endregion

        #region ICuspLocation 成员

        /// <summary>
        /// 在位置发生更改时发生
        /// </summary>
        public event EventHandler LocationChanged;

        /// <summary>
        /// 在点转折点激活时发生
        /// </summary>
        public event EventHandler EnabledChanged;

        /// <summary>
        /// 在点转折点名称改变时发生
        /// </summary>
        public event EventHandler NameChanged;

        #endregion
    }
}
