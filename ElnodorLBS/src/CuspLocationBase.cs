/*
 * Holds a fixed pair of integer longitude and latitude values for ICuspLocation implementations,
 * and gives subclasses helpers that raise its three change events. Subclasses supply Enabled and
 * Name. The coordinates are set only in the constructor and have no setter.
 */
using System;

namespace Elnodor.LBS
{
    public abstract class CuspLocationBase : ICuspLocation
    {
        private int m_iLongValue;
        private int m_iLatValue;

        public CuspLocationBase(int longValue, int latValue)
        {
            m_iLongValue = longValue;
            m_iLatValue = latValue;
        }

        public int LongValue
        {
            get { return m_iLongValue; }
        }

        public int LatValue
        {
            get { return m_iLatValue; }
        }

        public event EventHandler LocationChanged;
        public event EventHandler EnabledChanged;
        public event EventHandler NameChanged;

        /// <summary>
        /// Each Raise helper sends this instance and EventArgs.Empty, and does nothing when no
        /// handler is attached.
        /// </summary>
        protected void RaiseLocationChanged()
        {
            if (LocationChanged != null) LocationChanged(this, EventArgs.Empty);
        }

        protected void RaiseEnabledChanged()
        {
            if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty);
        }

        protected void RaiseNameChanged()
        {
            if (NameChanged != null) NameChanged(this, EventArgs.Empty);
        }

        #region ICuspLocation 成员

        public abstract bool Enabled { get; }

        public abstract string Name { get; }

        #endregion
    }
}
