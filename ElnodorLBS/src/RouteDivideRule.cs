/*
 * Four grid levels are built once, each 16 times wider than the one before on both axes and split
 * into equal units. Each level also carries the map-scale range it covers. RGLinkDetail and RGLink
 * hold the guidance data for one route link, and RGLink turns its guidance strings into readable
 * text.
 */
using System;
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
	public static class RouteDivideRule
	{
		private const int LEVLE_COUNT = 4;
		/// <summary>
		/// Block widths are divided by this count to get unit sizes. For example, at level 0,
		/// 144000 / 1023 gives a LongUnit of about 140.76.
		/// </summary>
		private const int UNIT_COUNT = 1023;
		//好坑爹啊.0~1023就是1024个数.早知道我把1023改成1024了.改不动了.
		public static readonly LevelInfo[] Levels;

		/// <summary>
		/// Widths grow by 16 per level. Longitude goes 144000, 2304000, 36864000, 589824000, and
		/// latitude goes 96000 up to 393216000. Scale ranges rise with the level: 10–200, 500–5000,
		/// 10000–100000 and 200000–1000000.
		/// </summary>
		static RouteDivideRule()
		{
			Levels = new LevelInfo[LEVLE_COUNT];

			Levels[0].LongBlockWidth = 144000;
			Levels[0].LatBlockWidth = 96000;

			Levels[0].LongUnit = Levels[0].LongBlockWidth / (double)UNIT_COUNT;
			Levels[0].LatUnit = Levels[0].LatBlockWidth / (double)UNIT_COUNT;

			Levels[0].MinMapScale = 10;
			Levels[0].MaxMapScale = 200;

			Levels[1].LongBlockWidth = Levels[0].LongBlockWidth * 16;
			Levels[1].LatBlockWidth = Levels[0].LatBlockWidth * 16;

			Levels[1].LongUnit = Levels[1].LongBlockWidth / (double)UNIT_COUNT;
			Levels[1].LatUnit = Levels[1].LatBlockWidth / (double)UNIT_COUNT;

			Levels[1].MinMapScale = 500;
			Levels[1].MaxMapScale = 5000;


			Levels[2].LongBlockWidth = Levels[1].LongBlockWidth * 16;
			Levels[2].LatBlockWidth = Levels[1].LatBlockWidth * 16;

			Levels[2].LongUnit = Levels[2].LongBlockWidth / (double)UNIT_COUNT;
			Levels[2].LatUnit = Levels[2].LatBlockWidth / (double)UNIT_COUNT;

			Levels[2].MinMapScale = 10000;
			Levels[2].MaxMapScale = 100000;


			Levels[3].LongBlockWidth = Levels[2].LongBlockWidth * 16;
			Levels[3].LatBlockWidth = Levels[2].LatBlockWidth * 16;

			Levels[3].LongUnit = Levels[3].LongBlockWidth / (double)UNIT_COUNT;
			Levels[3].LatUnit = Levels[3].LatBlockWidth / (double)UNIT_COUNT;

			Levels[3].MinMapScale = 200000;
			Levels[3].MaxMapScale = 1000000;
		}
	}

	public class RGLinkDetail
	{
		public const int DATA_FLAG = 64;
		public const int MARK_FLAG = 255;
		public int StartMarkIndex;
		public int EndMarkIndex;
		public string[] Guids;

	}

	public class RGLink
	{
		#region Properties

		/// <summary>
		///路径单元长度
		/// </summary> 
		public uint LinkLength { get; set; }
		/// <summary>
		///两条路之间的累计长度
		/// </summary> 
		public uint DistanceFromAllRouteStart { get; set; }
		/// <summary>
		///路径单元时间长度
		/// </summary> 
		public ushort LinkDuration { get; set; }
		/// <summary>
		///两条路之间的累计时间
		/// </summary> 
		public uint DurationFromAllRouteStart { get; set; }
		/// <summary>
		///几何点列
		/// </summary> 
		public Point[] LinkGeom { get; set; }
		/// <summary>
		/// 设施引导信息的数组
		/// </summary> 
		public FacilityGuidItem[] FacilityGuidData { get; set; }
		/// <summary>
		/// 语言引导信息数组
		/// </summary> 
		public SoundGuidItem[] SoundGuidData;
		/// <summary>
		/// 提示引导信息数组
		/// </summary> 
		public WarningGuidItem[] WarningGuidData { get; set; }
		/// <summary>
		/// 语音引导路文本文件（存储一系列带标志的语音文本，备客户端来计算分段语音文本的集合）
		/// </summary> 
		public RGLinkDetail LinkDetail { get; set; }
		/// <summary>
		/// 道路等级
		/// </summary> 
		public byte Grade;
		/// <summary>
		/// 道路累计长度
		/// </summary> 
		public int AccumulativeDistance;
		/// <summary>
		/// 十字路口放大图引导信息
		/// </summary> 
		public CrossFigureGuideItem CrossFingureGuidItem;
		/// <summary>
		/// 存储关联语音点引索
		/// </summary> 
		public byte[] RelationGuidePointIndex;
		public string CurrentRoadName { get; set; }
		public string NextRoadName { get; set; }

		#endregion

		#region Override

		/// <summary>
		/// With no LinkDetail, this returns fixed "no guidance" text. Otherwise it joins every
		/// guidance string, replacing each "*" with the link length plus "米". For example, "前方*右转"
		/// with LinkLength 120 becomes "前方120米右转".
		/// </summary>
		public override string ToString()
		{
			if (LinkDetail == null)
			{
				return "无引导提示";
			}
			var sb = new System.Text.StringBuilder();
			foreach (var item in LinkDetail.Guids)
			{
				sb.Append(item.Replace("*", LinkLength + "米"));
			}
			return sb.ToString();
		}
		#endregion

		/// <summary>
		/// Rebuilt from ToString on every read, so it reflects the current LinkLength and
		/// LinkDetail.
		/// </summary>
		public string LinkInfo
		{
			get { return ToString(); }
		}

		public int LinkIndex { get; set; }

		public bool HasNext { get; set; }

		public RGGuideCode RGGuideCode
		{
			get;
			set;
		}



	}
}
