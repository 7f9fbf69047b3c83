/*
 * Holds the geometry of one area layer: a vertex array and a short index array that CreateCapacity
 * allocates, plus a count of secondary shapes that only this assembly can set. Dispose releases
 * nothing.
 */
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 面数据基类
    /// </summary>
    public class AreaDataBase : ViewLayerDataBase
    {

        /// <summary>
        /// Null until CreateCapacity allocates it.
        /// </summary>
        public VertexPosition[] Points;
        /// <summary>
        /// Indices are short, so one buffer can address vertices 0 through 32767 at most.
        /// </summary>
        public short[] DrawIndex;
        /// <summary>
        /// 表示需要特殊制管理的二级的数量
        /// </summary>
        public int SecondShapCount
        {
            get;
            private set;
        }
        /// <summary>
        /// 构造面数据
        /// </summary>
        /// <param name="layerType">图层类型</param>
        /// <param name="shapeCount">实体个数</param>
        /// <param name="host">宿主</param>
        public AreaDataBase(TeleLayerType layerType, int shapeCount, ViewData host)
            : base(layerType, shapeCount, host)
        {
        }
        /// <summary>
        /// 构造点与索引容器
        /// </summary>
        /// <param name="vertexCount"></param>
        /// <param name="indexCount"></param>
        public void CreateCapacity(int vertexCount, int indexCount)
        {
            // Each call replaces both arrays with new zeroed ones, dropping any earlier contents.
            Points = new VertexPosition[vertexCount];
            DrawIndex = new short[indexCount];
        }
        internal void SetSecondShapCount(int secondCount)
        {
            SecondShapCount = secondCount;
        }

        public override void Dispose()
        {
        }

    }
}
