/*
 * Delays the wide-road build of the base class. MakeWideRoad only keeps the count array, and the
 * build itself runs later when Extend is called, which then sets Extended.
 */
#region Using directives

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
    /// 背景路的数据live
    /// </summary>
    public class BackgroundRoadData : WideRoadDataBase
    {
        public bool Extended = false;

        int[] m_aCountArray = null;

        public BackgroundRoadData(TeleLayerType layerType, int shapeCount, ViewData data)
            : base(layerType, shapeCount, data)
        {

        }
        public override void MakeWideRoad(int[] countArray)
        {
            m_aCountArray = countArray;
        }
        /// <summary>
        /// 拓展,相对WideRoadDataBase来把,同样是渲染宽线但里面的数据就绪.
        /// </summary>
        public void Extend()
        {
            // A null array means MakeWideRoad has not been called yet, so Extend leaves Extended
            // false and builds nothing.
            if (m_aCountArray == null)
            {
                return;
            }
            base.MakeWideRoad(m_aCountArray);
            Extended = true;
        }
    }
}
