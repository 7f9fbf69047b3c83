/*
 * Plain data holders filled by RGProtocol's parser: RGRoute for a whole route, SoundGuidItem for
 * voice prompts on a link, and RouteGeom for leveled geometry groups. They contain no logic, so
 * values and units are whatever the parser stored, for example distances already multiplied by 5.
 */
using System;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public class SoundGuidItem
    {
        /// <summary>
        /// Bit 0x80 of a link's flag byte marks sound guidance data. GUID_COUNT_FLAG masks the low
        /// 5 bits of the name count byte.
        /// </summary>
        public const int DATA_FLAG = 128;
        public const int GUID_COUNT_FLAG = 0x1F; 

        public RGEEyeType SoundType;
        public int DistanceAhead;
        /// <summary>
        /// Signed, so it can drop below zero when the lead distance exceeds the link's end
        /// distance.
        /// </summary>
        public long DistanceFromStart;
        public int WordCountAhead;
        public int ActualWordCountAhead;        //前方去文字数(除去“即将进入”)

        public int DistanceFromWarningToGuide;
        public int DistanceDisappear;
        public byte LimitValue;
        public String[] SoundGuid;

        public SoundStatus SoundStatus;     //播放状态
    }

    public class RouteGeom
    {
        public uint Level { get; set; }
        public Point[] Coordinates { get; set; }
    }

    public class RGRoute
    {
        public Point FirstGeom;
        public Point LastGeom;
        public Point SourceGeom;
        public Point DestinationGeom;
        public RGLink[] Links { get; set; }
        public Point LBPoint { get; set; }
        public Point RTPoint { get; set; }
        public RouteGeom[] RouteGeom { get; set; }
        public string StartName { get; set; }
        public string DestName { get; set; }
        public string StartGuid { get; set; }
        public string DestGuid { get; set; }
        public ushort DestDistance { get; set; }
        public string RouteSummarize { get; set; }
        public uint LinkLength { get; set; }
        public uint LinkDuration { get; set; }
        public string RouteHeader { get; set; }
    }
}
