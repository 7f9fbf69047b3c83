/*
 * Holds the guidance data for one junction. It records how far before the junction the sign
 * appears and disappears, and the junction's position along the guided route. It also holds the
 * junction box's centre, size and geometry, plus the exit count, chosen exit and exit coordinates
 * for roundabouts, and the enlarged-map display state.
 */
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public sealed class CrossFigureGuideItem
    {
        public CrossFingureType CrossFingureType { get; set; }
        //引导标志显示 距路口的距离(单位 米)
        public ushort GuidAheadDistance { get; set; }
        //距引导起始点的长度
        public uint DistanceFromStart { get; set; }
        // 引导标志消失 距路口的距离(单位 米)
        public short GuidDisapperDistance { get; set; }
        //路口中心点
        public Point CenterCoordinate { get; set; }
        // 路口框 长度
        public ushort Length { get; set; }
        // 路口框 宽度
        public ushort Width { get; set; }
        // 路口框几何信息
        public GeomRec[] CrossFingureGeomRecs { get; set; }
        // 转盘路口引导出口个数
        public byte RoundAboutExitCount { get; set; }
        // 引导的出口号
        public byte ExitNum { get; set; }
        // 引导的出口坐标
        public Point[] RoundAboutExitCoordinates { get; set; }
        // 放大图显示状态
        public BroadenMapStatus BroadenMapStatus;
    }

}
