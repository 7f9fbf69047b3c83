/*
 * Wraps a location given as two integer coordinates and a display name. The coordinates go to
 * CuspLocationBase and are also kept in fields. Enabled always reports true, and Name returns the
 * name given to the constructor.
 */
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS
{
    public class JuniorCuspLocation : CuspLocationBase
    {
        private int m_iLongValue;
        private int m_iLatValue;
        private string m_strName;

        public JuniorCuspLocation(int longValue, int latValue, string name)
            : base(longValue, latValue)
        {
            m_iLongValue = longValue;
            m_iLatValue = latValue;
            m_strName = name;
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        public override string Name
        {
            get
            {
                return m_strName;
            }
        }
    }
}
