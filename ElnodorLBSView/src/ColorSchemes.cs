/*
 * Loads map color schemes from line-oriented text and answers lookups by layer type and scale.
 * Each line is split at ':' into a marker and a '.'-separated body. The marker picks a header,
 * area or line item, or a TMC line that is skipped, and each item class parses its own body
 * through the shared static Parse helpers. Area items go into one table keyed by layer type, and
 * line items into one table per scale. After the last line, ParseEnd sorts the distinct line
 * scales into m_scaleLevel, which GetLineScheme and GetDesScale binary-search, so a constructor
 * must finish before any lookup. The two shared instances are built from the day and night
 * resource files when the type is first used, so a malformed resource surfaces as a
 * TypeInitializationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 色彩方案
    /// </summary>
    public sealed class ColorSchemes
    {
        /// <summary>
        /// AREA
        /// </summary>
        private const int AREA_FLAG = 1;

        /// <summary>
        /// LINE
        /// </summary>
        private const int LINE_FLAG = 2;

        /// <summary>
        /// TEXT
        /// </summary>
        private const int TEXT_FLAG = 3;

        /// <summary>
        /// 冒号分隔符，Header和内容分隔符
        /// </summary>
        private const char HEADER_SEPERATOR = ':';

        /// <summary>
        /// 内容分隔符
        /// </summary>
        private const char CONTENT_SEPERATOR = '.';

        /// <summary>
        /// AREA标记
        /// </summary>
        private const string AREA_STRING = "%";

        /// <summary>
        /// LINE标记
        /// </summary>
        private const string LINE_STRING = "$";

        /// <summary>
        /// TMC标记
        /// </summary>
        private const string TMC_STRING = "&";

        /// <summary>
        /// Header标记
        /// </summary>
        private const string HEADER_STRING = "$*";

        /// <summary>
        /// 白天色彩方案
        /// </summary>
        public static readonly ColorSchemes DaySchemes = new ColorSchemes(new StreamReader(Application.GetResourceStream(new Uri("/Elnodor.LBS.View;component/ResourceFiles/draw_day.ini", UriKind.Relative)).Stream));

        /// <summary>
        /// 夜间色彩方案
        /// </summary>
        public static readonly ColorSchemes NightSchemes = new ColorSchemes(new StreamReader(Application.GetResourceStream(new Uri("/Elnodor.LBS.View;component/ResourceFiles/draw_night.ini", UriKind.Relative)).Stream));

        /// <summary>
        /// 排序后的比例尺级别
        /// </summary>
        private int[] m_scaleLevel;

        /// <summary>
        /// 面色彩方案表
        /// </summary>
        private TeleDictionary<AreaSchemeItem> m_areaSchemeTable = new TeleDictionary<AreaSchemeItem>();

        /// <summary>
        /// 线型色彩方案表（按比例尺）
        /// </summary>
        private Dictionary<int, TeleDictionary<LineSchemeItem>> m_lineSchemeTable = new Dictionary<int, TeleDictionary<LineSchemeItem>>();

        /// <summary>
        /// 比例尺表
        /// </summary>
        private Dictionary<int, int> m_scaleTable = new Dictionary<int, int>();

        /// <summary>
        /// Header
        /// </summary>
        public HeaderItem Header { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="streamReader"></param>
        public ColorSchemes(StreamReader streamReader)
        {
            // Only the reader is checked; a malformed line throws from inside the loop, and no
            // partially built object is returned.
            if (streamReader == null)
            {
                throw new ArgumentNullException("streamReader");
            }

            // Each line is parsed as soon as it is read, so Header and the tables fill in file
            // order, and a later header line replaces an earlier one.
            while (!streamReader.EndOfStream)
            {
                ParseSchemeItem(streamReader.ReadLine());
            }

            // Must run after every line is read, because it builds the sorted scale array from all
            // line items.
            ParseEnd();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="streamReader"></param>
        public ColorSchemes(StringReader streamReader)
        {
            // The same parse as the StreamReader constructor, for in-memory text.
            if (streamReader == null)
            {
                throw new ArgumentNullException("streamReader");
            }

            // Peek returns -1 once the text is exhausted, which ends the loop after the last line.
            while (streamReader.Peek() != -1)
            {
                ParseSchemeItem(streamReader.ReadLine());
            }

            ParseEnd();
        }

        /// <summary>
        /// The token is read as a decimal integer and cast to the enum without a range check.
        /// </summary>
        private static TeleLayerType ParseTeleLayerType(String token)
        {
            return (TeleLayerType)int.Parse(token);
        }

        /// <summary>
        /// Only the exact tokens "1" and "0" are accepted; anything else, including " 1" or "true",
        /// throws InvalidCastException.
        /// </summary>
        private static bool ParseVisible(String token)
        {
            switch (token)
            {
                case "1":
                    return true;

                case "0":
                    return false;

                default:
                    throw new InvalidCastException();
            }
        }

        private static int ParseScale(String token)
        {
            return int.Parse(token);
        }

        private static int ParseStyle(String token)
        {
            return int.Parse(token);
        }

        private static int ParseNumber(String token)
        {
            return int.Parse(token);
        }

        /// <summary>
        /// byte.Parse accepts 0 to 255; a larger width throws OverflowException.
        /// </summary>
        private static byte ParseWidth(String token)
        {
            return byte.Parse(token);
        }

        /// <summary>
        /// The token is a decimal integer packing RGB as 0xRRGGBB; alpha is always 255.
        /// </summary>
        private static Color ParseColor(String token)
        {
            int value = int.Parse(token);
            // For example, 1193046 is 0x123456, which gives red 0x12 = 18, green 0x34 = 52 and
            // blue 0x56 = 86; any bits above the low 24 are masked away.
            int red = (value & 0xFF0000) >> 16;
            int green = (value & 0x00FF00) >> 8;
            int blue = value & 0x0000FF;
            return Color.FromNonPremultiplied(red, green, blue, 255);
        }

        /// <summary>
        /// 解析一行色彩方案
        /// </summary>
        /// <param name="line"></param>
        private void ParseSchemeItem(String line)
        {
            // Blank lines are skipped, so empty lines between items are allowed.
            if (String.IsNullOrEmpty(line))
            {
                return;
            }

            // Only tokens[0] and tokens[1] are used, so a body must not contain ':'. A recognised
            // marker with no ':' after it throws IndexOutOfRangeException at tokens[1].
            String[] tokens = line.Split(HEADER_SEPERATOR);

            // The markers are matched as whole strings, so "$*" (header) and "$" (line) never
            // collide.
            switch (tokens[0])
            {
                case HEADER_STRING:
                    Header = new HeaderItem(tokens[1]);
                    break;

                case AREA_STRING:
                    AreaSchemeItem areaItem = new AreaSchemeItem(tokens[1]);
                    m_areaSchemeTable.Add(areaItem.TeleLayerType, areaItem);
                    break;

                case LINE_STRING:
                    LineSchemeItem lineItem = new LineSchemeItem(tokens[1]);
                    TeleDictionary<LineSchemeItem> lineTable;
                    // The first line item seen at a scale creates that scale's table and registers
                    // the scale, so m_scaleTable holds exactly the keys of m_lineSchemeTable.
                    if (!m_lineSchemeTable.TryGetValue(lineItem.Scale, out lineTable))
                    {
                        lineTable = new TeleDictionary<LineSchemeItem>();
                        m_lineSchemeTable.Add(lineItem.Scale, lineTable);
                        m_scaleTable[lineItem.Scale] = lineItem.Scale;
                    }
                    lineTable.Add(lineItem.TeleLayerType, lineItem);
                    break;

                // TMC lines are accepted but not stored.
                case TMC_STRING:
                    break;

                // Any other marker aborts parsing of the whole scheme.
                default:
                    throw new FormatException();
            }
        }

        /// <summary>
        /// 解析结束，整理比例尺级别
        /// </summary>
        private void ParseEnd()
        {
            // Area items do not contribute scales here; only line scales become levels.
            List<int> scales = new List<int>(m_scaleTable.Keys);
            // Sorting ascending is what lets Array.BinarySearch work in GetLineScheme and
            // GetDesScale.
            scales.Sort();
            m_scaleLevel = scales.ToArray();
        }

        /// <summary>
        /// 取得面色彩方案
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public AreaSchemeItem GetAreaScheme(TeleLayerType layerType)
        {
            return m_areaSchemeTable[layerType];
        }

        /// <summary>
        /// 取得线型色彩方案
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public LineSchemeItem GetLineScheme(int scale, TeleLayerType layerType)
        {
            // Picks the largest level not above scale. For example, with levels [1, 5, 10] and
            // scale 7, BinarySearch returns the complement of 2, which is -3, and -(-3) - 2 = 1,
            // giving level 5. An exact match is used as is.
            int index = Array.BinarySearch(m_scaleLevel, scale);
            if (index < 0)
            {
                // A scale below the smallest level gives -(-1) - 2 = -1, and the array access
                // below throws IndexOutOfRangeException.
                index = -index - 2;
            }

            int level = m_scaleLevel[index];
            return m_lineSchemeTable[level][layerType];
        }

        /// <summary>
        /// 取得目标比例尺
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public int GetDesScale(int scale)
        {
            // Picks the smallest level not below scale. For example, with levels [1, 5, 10] and
            // scale 7, -(-3) - 1 = 2, giving level 10.
            int index = Array.BinarySearch(m_scaleLevel, scale);
            if (index < 0)
            {
                // A scale above the largest level gives an index equal to the array length, so the
                // access below throws IndexOutOfRangeException.
                index = -index - 1;
            }

            return m_scaleLevel[index];
        }

        /// <summary>
        /// 取得各比例尺下的线型色彩方案
        /// </summary>
        /// <param name="layerNo"></param>
        /// <returns></returns>
        public Dictionary<int, LineSchemeItem> GetLineScheme(TeleLayerType layerNo)
        {
            // The result has one entry per scale that has any line items, each holding that
            // scale's item for the given layer type.
            Dictionary<int, LineSchemeItem> result = new Dictionary<int, LineSchemeItem>();
            foreach (KeyValuePair<int, TeleDictionary<LineSchemeItem>> pair in m_lineSchemeTable)
            {
                result.Add(pair.Key, pair.Value[layerNo]);
            }
            return result;
        }

        /// <summary>
        /// 线型色彩方案Item
        /// </summary>
        public sealed class LineSchemeItem
        {
            /// <summary>
            /// TeleLayerType
            /// </summary>
            public readonly TeleLayerType TeleLayerType;

            /// <summary>
            /// 比例尺
            /// </summary>
            public readonly int Scale;

            /// <summary>
            /// 边界是否可见
            /// </summary>
            public readonly bool BorderIsVisible;

            /// <summary>
            /// 边界风格
            /// </summary>
            public readonly short BorderStyle;

            /// <summary>
            /// 边界宽度
            /// </summary>
            public readonly byte BorderWidth;

            /// <summary>
            /// 边界颜色
            /// </summary>
            public readonly Color BorderColor;

            /// <summary>
            /// 线是否可见
            /// </summary>
            public readonly bool LineIsVisible;

            /// <summary>
            /// 线风格
            /// </summary>
            public readonly short LineStyle;

            /// <summary>
            /// 线宽度
            /// </summary>
            public readonly byte LineWidth;

            /// <summary>
            /// 线颜色
            /// </summary>
            public readonly Color LineColor;

            /// <summary>
            /// 内部线是否为单线
            /// </summary>
            public readonly bool IsSingleLine;

            /// <summary>
            /// 内部构造
            /// </summary>
            /// <param name="token"></param>
            internal LineSchemeItem(String token)
            {
                // Needs at least 11 '.'-separated tokens; fewer throws IndexOutOfRangeException.
                String[] tokens = token.Split(CONTENT_SEPERATOR);
                TeleLayerType = ParseTeleLayerType(tokens[0]);
                // Scale is the key that places this item in the per-scale tables, and one of the
                // values searched by the level lookups.
                Scale = ParseScale(tokens[1]);
                //tokens[2]是否单双线，在之后的代码中重新计算.原因 1. 防止因为 ini 文件是人工录入产生的错误，2. ini文件中该项与 “边界线颜色”和“线颜色”是否相同也存在重复关系.
                BorderIsVisible = ParseVisible(tokens[3]);
                BorderStyle = (short)ParseStyle(tokens[4]);
                BorderWidth = ParseWidth(tokens[5]);
                BorderColor = ParseColor(tokens[6]);
                LineIsVisible = ParseVisible(tokens[7]);
                LineStyle = (short)ParseStyle(tokens[8]);
                LineWidth = ParseWidth(tokens[9]);
                LineColor = ParseColor(tokens[10]);
                // For example, border and line colors both parsed from 1193046 give a single line,
                // while any difference in R, G or B gives a double one.
                IsSingleLine = LineColor == BorderColor;
            }

            /// <summary>
            /// 转换成字符串
            /// </summary>
            /// <returns></returns>
            public override String ToString()
            {
                // Visibility and IsSingleLine are not included in this text.
                return String.Format("T = {0}, S = {1}, BS = {2}, BW = {3}, BC = {4}, LS = {5}, LW = {6}, LC = {7}",
                                     TeleLayerType, Scale, BorderStyle, BorderWidth, BorderColor, LineStyle, LineWidth, LineColor);
            }
        }

        /// <summary>
        /// 面色彩方案Item
        /// </summary>
        public sealed class AreaSchemeItem
        {
            public readonly TeleLayerType TeleLayerType;
            public readonly int Scale;
            public readonly bool BorderIsVisible;
            public readonly int BorderStyle;
            public readonly byte BorderWidth;
            public readonly Color BorderColor;
            public readonly bool AeraIsVisible;
            public readonly Color AeraColor;

            /// <summary>
            /// 内部构造
            /// </summary>
            /// <param name="token"></param>
            internal AreaSchemeItem(String token)
            {
                // Uses tokens 0, 1, 3 to 7 and 10, so the body still needs at least 11 tokens even
                // though 2, 8 and 9 are ignored.
                String[] tokens = token.Split(CONTENT_SEPERATOR);
                TeleLayerType = ParseTeleLayerType(tokens[0]);
                Scale = ParseScale(tokens[1]);
                BorderIsVisible = ParseVisible(tokens[3]);
                BorderStyle = ParseStyle(tokens[4]);
                BorderWidth = ParseWidth(tokens[5]);
                BorderColor = ParseColor(tokens[6]);
                AeraIsVisible = ParseVisible(tokens[7]);
                // The area fill color comes from token 10, the same position as the line color in
                // LineSchemeItem.
                AeraColor = ParseColor(tokens[10]);
            }

            /// <summary>
            /// 转换成字符串
            /// </summary>
            /// <returns></returns>
            public override String ToString()
            {
                return String.Format("T = {0}, S = {1}, BS = {2}, BW = {3}, BC = {4}, AC = {5}",
                                     TeleLayerType, Scale, BorderStyle, BorderWidth, BorderColor, AeraColor);
            }
        }

        /// <summary>
        /// 色彩方案Header
        /// </summary>
        public sealed class HeaderItem
        {
            public readonly int AreaCount;
            public readonly int LineCount;
            public readonly int TMCCount;
            public readonly int LineOfEachScaleCount;
            public readonly Color MapLandColor;
            public readonly Color ClearColor;

            /// <summary>
            /// 内部构造
            /// </summary>
            /// <param name="token"></param>
            internal HeaderItem(String token)
            {
                // Needs at least 6 tokens: four counts followed by two packed RGB colors.
                String[] tokens = token.Split(CONTENT_SEPERATOR);
                AreaCount = ParseNumber(tokens[0]);
                LineCount = ParseNumber(tokens[1]);
                TMCCount = ParseNumber(tokens[2]);
                LineOfEachScaleCount = ParseNumber(tokens[3]);
                MapLandColor = ParseColor(tokens[4]);
                ClearColor = ParseColor(tokens[5]);
            }

            /// <summary>
            /// 转换成字符串
            /// </summary>
            /// <returns></returns>
            public override String ToString()
            {
                return String.Format("A = {0}, L = {1}, TMC = {2}, E = {3}, MC = {4}, CC = {5}",
                                     AreaCount, LineCount, TMCCount, LineOfEachScaleCount, MapLandColor, ClearColor);
            }
        }
    }
}
