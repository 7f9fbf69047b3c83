using System;

namespace Elnodor.WindowsPhone.MathElnodor
{
    /// <summary>
    /// 角度计算
    /// </summary>
    public static class MathHelperElnodor
    {
        /// <summary>
        /// 两个角度（度）之间的夹角，在0到180之间
        /// </summary>
        /// <param name="degree1">角度1</param>
        /// <param name="degree2">角度2</param>
        /// <returns>夹角</returns>
        public static float MinusDegree180(float degree1, float degree2)
        {
            float difference = Math.Abs(WrapDegreeAngleTo360(degree1) - WrapDegreeAngleTo360(degree2));
            return difference > 180 ? 360 - difference : difference;
        }

        /// <summary>
        /// 把角度（度）换算到0（含）到360（不含）之间
        /// </summary>
        /// <param name="degree">角度</param>
        /// <returns>0到360之间的角度</returns>
        public static float WrapDegreeAngleTo360(float degree)
        {
            float wrapped = degree % 360;
            return wrapped < 0 ? wrapped + 360 : wrapped;
        }
    }
}
