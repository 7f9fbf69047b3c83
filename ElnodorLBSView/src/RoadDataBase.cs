using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
#if WINDOWS_PHONE
using Elnodor.WindowsPhone.Draw;
#else
using Elnodor.Draw;
#endif

namespace Elnodor.LBS.View
{
    public class RoadDataBase : ViewLayerDataBase
    {
        public VertexPosition[] Points;
        public short[] DrawIndex;

        public RoadDataBase(TeleLayerType layerType, int shapeCount, ViewData data)
            : base(layerType, shapeCount, data)
        {
        }

        public void InitializeRoadShape(int count, int shapeCount)
        {
            Points= new VertexPosition[count];

            int drawIndexCount = (count - shapeCount) * 2;
            if (drawIndexCount > 0)
            {
                DrawIndex = new short[drawIndexCount];
            }
        }
 
        public override void Dispose()
        {
        }
    }

 
}
