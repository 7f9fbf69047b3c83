using System;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// 设备的唯一标识。
    /// </summary>
    public static class UUID
    {
        /// <summary>
        /// 一个新的随机唯一标识。
        /// </summary>
        public static Guid NewUUID()
        {
            return Guid.NewGuid();
        }
    }
}
