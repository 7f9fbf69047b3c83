/*
 * Turns a binary stream of map view blocks into ViewData objects whose layers hold vertices, draw
 * indices and label records. Convert reads one header per block, then ReadBlock walks each block's
 * layer-group table, loads the block's character table into m_wordsDict, records where each layer
 * type's geometry starts in m_dicLayerIndex, and hands each layer to the parser registered for its
 * type in s_viewDataParseFunction. The parsers work in two passes: one pass counts points or
 * records to size the arrays, then the reader is moved back and a second pass fills them. Area and
 * mark parsers do this rewind with Encamp/ReturnCamp. One reader and several scratch fields are
 * shared by every call, so the public Convert overloads run under m_lock and return empty results
 * at once when another call holds it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.LBS.View {
  ///<summary>
  /// 电视地图数据转换
  ///</summary>
  public class TeleViewConverter {
    /// <summary>
    /// The single reader used by every Convert call. Its buffer and position are shared state,
    /// which is why the Convert overloads serialize on m_lock.
    /// </summary>
    private readonly TeleViewReader m_teleViewReader = new TeleViewReader();
    /// <summary>
    /// Per-layer parser signature: the reader is already placed at the layer's geometry, and the
    /// parser fills the given layer object in place.
    /// </summary>
    private delegate void ParseDataFunction(TeleViewReader reader, ViewLayerDataBase viewData);
    /// <summary>
    /// Dispatch table from layer type to parser, filled in the constructor. ReadBlock looks up
    /// every registered layer's LayerType here, so each type that can reach ReadBlock needs an
    /// entry.
    /// </summary>
    private readonly TeleDictionary<ParseDataFunction> s_viewDataParseFunction =
        new TeleDictionary<ParseDataFunction>();
    /// <summary>
    /// Absolute buffer offset of each layer type's geometry within the layer group being parsed.
    /// ReadBlock clears it for each group, and ClearData replaces it.
    /// </summary>
    private TeleDictionary<int> m_dicLayerIndex = new TeleDictionary<int>();
    private object m_lock = new object();
    private const int ICON_OFFSET = 24;
    /// <summary>
    /// PI/2常数值
    /// </summary>
    private const float PI_OVER_2 = MathHelper.PiOver2;
    /// <summary>
    /// PI/4常数值
    /// </summary>
    private const float PI_OVER_4 = MathHelper.PiOver4;
    /// <summary>
    /// 2倍PI常数值
    /// </summary>
    private const float PI_MUL_2 = MathHelper.TwoPi;
    #region deciding the cups of wideroad
    /// <summary>
    /// 起点的转角标志
    /// </summary>
    private const int START_CUSP_FLAG = 0x10;
    /// <summary>
    /// 终点的转角标志
    /// </summary>
    private const int END_CUSP_FLAG = 0x08;
    /// <summary>
    /// decide the range of area
    /// </summary>
    private const float AREA_ANGLE = MathHelper.PiOver2;
    #endregion
    /// <summary>
    /// 文字代码尺寸
    /// </summary>
    private const int EXTRA_LARGE_FONT_SIZE = 26;
    /// <summary>
    /// 文字代码尺寸
    /// </summary>
    private const int LARGE_FONT_SIZE = 24;
    /// <summary>
    /// 文字代码尺寸
    /// </summary>
    private const int MIDDLE_FONT_SIZE = 22;
    /// <summary>
    /// 道路代码尺寸
    /// </summary>
    private const int ROAD_CODE_FONT_SIZE = 22;
    /// <summary>
    /// 文字代码尺寸
    /// </summary>
    private const int NORMAL_FONT_SIZE = 20;
    /// <summary>
    /// 判断方向时允许的下限误差
    /// </summary>
    private const float MIN_PERMIT = -0.01f;
    /// <summary>
    /// 判断方向时允许的上限误差
    /// </summary>
    private const float MAX_PERMIT = 0.01f;
    /// <summary>
    /// Character table of the current block, keyed by character index. Label parsers look up each
    /// index and skip any index that is absent. It is null after ClearData until ReadBlock fills
    /// it.
    /// </summary>
    private Dictionary<short, char> m_wordsDict;
    /// <summary>
    /// Reference direction (1, tan(-π/4)) = (1, -1), pointing 45° below the x axis. ParseTextData1
    /// measures a curved label's first-to-last vector against it.
    /// </summary>
    private readonly Vector2 m_CenterVector = new Vector2(1f, (float)Math.Tan(-PI_OVER_4));
    /// <summary>
    /// Shape counts of an area layer's one or two geometry groups ([0] first group, [1] second
    /// group). ParseAreaDataFunction sets them, and CreateVertexAndIndex reads them, so both must
    /// walk the groups in the same order.
    /// </summary>
    private readonly int[] m_geomCountArray = new int[2];
    /// <summary>
    /// Number of geometry groups in the current area layer: 1, or 2 when a second shape count was
    /// merged in by ReadLayerDataInfo.
    /// </summary>
    private int m_shapeLayerCount;

    ///<summary>
    /// 构造函数
    ///</summary>
    public TeleViewConverter() {
      // Borders, railways and 海疆线 go to ParseRailwayData. Most line layers go to the widened-road
      // parser, 海岸线 goes to the plain polyline parser, 标记 goes to the mark parser, and the surface
      // layers go to ParseAreaDataFunction.
      s_viewDataParseFunction.Add(TeleLayerType.行政界_省, ParseRailwayData);
      s_viewDataParseFunction.Add(TeleLayerType.行政界_国界, ParseRailwayData);
      s_viewDataParseFunction.Add(TeleLayerType.行政界_未定国界, ParseRailwayData);
      s_viewDataParseFunction.Add(TeleLayerType.行政界_市, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.特殊边界_当前指港澳区界, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.行政界_县, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.背景道路, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.城市次干道, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.城市快速路, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.城市主干道, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.国道, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.省道, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.高速道路, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.一般道路, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.细道路1, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.细道路2, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.航道, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.铁路, ParseRailwayData);
      s_viewDataParseFunction.Add(TeleLayerType.轻轨１, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.轻轨２, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.轻轨３, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁１, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁２, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁３, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁４, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁５, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁６, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁７, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁８, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁９, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁１０, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁１１, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁１２, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁１３, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.地铁１４, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.磁悬浮１, ParseExtendedRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.标记, ParseMarkDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.海域, ParseAreaDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.省级行政面, ParseAreaDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.岛, ParseAreaDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.海疆线, ParseRailwayData);
      s_viewDataParseFunction.Add(TeleLayerType.海岸线, ParseRoadPolylineDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.绿地公园, ParseAreaDataFunction);
      s_viewDataParseFunction.Add(TeleLayerType.水系, ParseAreaDataFunction);
    }

    /// <summary>
    /// Stream layout: a block count, then one header per block, then the block bodies back to back.
    /// Each body is found by adding the header lengths to blockCursor, not by where ReadBlock
    /// stopped, so a body that is parsed short or long does not shift the next one.
    /// </summary>
    public ViewData[] Convert(Stream stream) {
      if (!Monitor.TryEnter(m_lock)) {
        return new ViewData[0];
      }
      try {
        ClearData();
        m_teleViewReader.SetData(stream);
        int count = m_teleViewReader.ReadN1();
        ViewData[] views = new ViewData[count];
        int[] dataLengths = new int[count];
        for (int i = 0; i < count; i++) {
          dataLengths[i] = ReadFileHeader(m_teleViewReader, out views[i]);
        }
        // The headers end here, so this offset is where the first block body starts.
        int blockCursor = m_teleViewReader.Offset;
        for (int i = 0; i < count; i++) {
          m_teleViewReader.Locate(blockCursor);
          ReadBlock(m_teleViewReader, views[i], true);
          // These skips only move the reader. The next body is still reached through
          // Locate(blockCursor) at the top of the loop.
          m_teleViewReader.SkipN1();
          if (count % 2 == 0) {
            m_teleViewReader.SkipN1();
          }
          blockCursor += dataLengths[i];
        }
        return views;
      } finally {
        Monitor.Exit(m_lock);
      }
    }

    /// <summary>
    /// Same parsing as the first overload, but after each block the callback receives its BlockId,
    /// the reader's buffer, and the block's start offset and header length. The caller thus gets
    /// the undecoded bytes of each block next to its parsed result.
    /// </summary>
    public ViewData[] Convert(Stream stream, Action<BlockId, byte[], int, int> processParsedData) {
      if (!Monitor.TryEnter(m_lock)) {
        return new ViewData[0];
      }
      try {
        ClearData();
        try {
          // A failure while loading the stream is rethrown as FormatException with the original as
          // inner exception. The message says the stream could not be GZip-decompressed.
          m_teleViewReader.SetData(stream);
        } catch(Exception ex) {
          throw new FormatException("流无法用GZip解压", ex);
        }
        int count = m_teleViewReader.ReadN1();
        ViewData[] views = new ViewData[count];
        int[] dataLengths = new int[count];
        for(int i = 0; i < count; i++) {
          dataLengths[i] = ReadFileHeader(m_teleViewReader, out views[i]);
        }
        int blockCursor = m_teleViewReader.Offset;
        for(int i = 0; i < count; i++) {
          m_teleViewReader.Locate(blockCursor);
          ReadBlock(m_teleViewReader, views[i], true);
          m_teleViewReader.SkipN1();
          if(count % 2 == 0) {
            m_teleViewReader.SkipN1();
          }
          // This runs after ReadBlock, so views[i] is already filled when the callback sees the
          // raw bytes.
          processParsedData(views[i].BlockId, m_teleViewReader.DataBuffer, blockCursor, dataLengths[i]);
          blockCursor += dataLengths[i];
        }
        return views;
      } finally {
        Monitor.Exit(m_lock);
      }
    }

    /// <summary>
    /// Parses a stream that holds one block body with no count or header, so the caller supplies
    /// the BlockId. When the lock is busy, the fresh empty ViewData is returned instead of waiting.
    /// </summary>
    public ViewData Convert(Stream stream, BlockId blockId) {
      ViewData view = new ViewData(blockId);
      if(!Monitor.TryEnter(m_lock)) {
        return view;
      }
      try {
        ClearData();
        m_teleViewReader.SetData(stream);
        ReadBlock(m_teleViewReader, view, true);
      } finally {
        Monitor.Exit(m_lock);
      }
      return view;
    }

    /// <summary>
    /// 把元数据的y坐标转换为便于深视投影的坐标
    /// </summary>
    private static float GetDecoratedRegularY(int yRegular) {
      // Scales a raw y byte by a fixed factor; for example, 255 becomes about 221.2. Every
      // geometry parser here applies this to y but leaves x as read, and label positions are not
      // scaled.
      return (float)(yRegular * 0.8673014681739293);
    }

    /// <summary>
    /// Block header: a type tag that must be 0x30 or an exception is thrown, a level read as a
    /// signed byte, x and y as N4 values that form the BlockId, the body length, and one N1 value
    /// that is discarded. The returned length is what Convert uses to step between bodies.
    /// </summary>
    private int ReadFileHeader(TeleViewReader reader, out ViewData data) {
      int type = reader.ReadN1();
      if (type != 0x30) {
        throw new Exception("这不是View数据");
      }
      // ReadI1 is cast to byte, so a negative value wraps, for example -1 becomes level 255.
      byte level = (byte)reader.ReadI1();
      int x = (int)reader.ReadN4();
      int y = (int)reader.ReadN4();
      BlockId blockId = new BlockId(level, x, y);
      int dataLength = reader.ReadSWS2();
      reader.ReadN1();
      data = new ViewData(blockId);
      return dataLength;
    }

    /// <summary>
    /// Reads one entry of a group's geometry table: layer type, a geometry offset relative to
    /// geomTypeCursor in ReadBlock, and shape count. It then registers a layer object for that type
    /// in the group. For a second 水系 entry in the same group, no new layer is added; its shape
    /// count becomes the existing area layer's second shape count, so one AreaDataBase covers both
    /// geometry groups.
    /// </summary>
    private void ReadLayerDataInfo(TeleViewReader reader, ViewData data, int layerIndex, out TeleLayerType type, out int layerOffset) {
      type = reader.ReadTeleLayerType();
      layerOffset = reader.ReadD2();
      int shapeCount = reader.ReadN2();
      // When GenerateData returns null, nothing is registered, and the entry only advances the
      // reader.
      ViewLayerDataBase layerData = TeleGeomTypeHelper.GenerateData(type, shapeCount, data);
      if (layerData != null) {
        if (type == TeleLayerType.水系) {
          ViewLayerDataBase dataBase;
          if (data.Layers[layerIndex].TryGetValue(type, out dataBase)) {
            AreaDataBase areaData = dataBase as AreaDataBase;
            areaData.SetSecondShapCount(layerData.ShapeCount);
          } else {
            data.Layers[layerIndex].Add(type, layerData);
          }
        } else {
          data.Layers[layerIndex].Add(type, layerData);
        }
      }
    }

    /// <summary>
    /// Block body layout: a layer-group count, and a table of (offset, skipped SWS2, group index)
    /// entries. One extra byte follows when the count is even. Next come the character table as a
    /// length plus bytes, then each group's data at its offset from the end of the character table.
    /// Each group starts with a geometry-entry count and the entries read by ReadLayerDataInfo.
    /// After that, every layer registered in the group is parsed from its recorded offset.
    /// </summary>
    private void ReadBlock(TeleViewReader teleViewReader, ViewData viewData, bool wordsFresh) {
      int layerCount = teleViewReader.ReadN1();
      int[] dataOffsets = new int[layerCount];
      int[] layerIndices = new int[layerCount];
      for (int i = 0; i < layerCount; i++) {
        int dataOffset = teleViewReader.ReadD2();
        teleViewReader.SkipSWS2();
        short layerIndex = (short)teleViewReader.ReadI1();
        viewData.AddLayer(layerIndex);
        layerIndices[i] = layerIndex;
        dataOffsets[i] = dataOffset;
      }
      if (layerCount % 2 == 0) {
        teleViewReader.SkipByte();
      }
      int wordsCount = teleViewReader.ReadSWS2();
      // Every caller in this class passes true, so each block replaces the character table of the
      // previous one.
      if (wordsFresh) {
        // Builds the index-to-character map from the wordsCount bytes at the current offset.
        // GoForward then steps past those bytes.
        m_wordsDict = GB2312Encoding.GetDictionary(teleViewReader.DataBuffer, teleViewReader.Offset, wordsCount);
      }
      teleViewReader.GoForward(wordsCount);
      // Group offsets in dataOffsets are relative to this point, just past the character table.
      int layerCursor = teleViewReader.Offset;
      for (int i = 0; i < layerCount; i++) {
        teleViewReader.Locate(dataOffsets[i] + layerCursor);
        int shapeCount = teleViewReader.ReadN1();
        // Absolute offset just past the geometry-entry table: 5 bytes per entry, plus one when the
        // entry count is even. Example: Offset 101 after reading a count of 4 gives 4*5 + 102 =
        // 122, and a count of 3 gives 15 + 101 = 116.
        int geomTypeCursor = shapeCount * 5 + (shapeCount % 2 == 0 ? teleViewReader.Offset + 1 : teleViewReader.Offset);
        // Offsets are relative to each group's own table, so entries from the previous group must
        // not be reused.
        m_dicLayerIndex.Clear();
        for (int j = 0; j < shapeCount; j++) {
          TeleLayerType type;
          int layerOffset;
          ReadLayerDataInfo(teleViewReader, viewData, layerIndices[i], out type, out layerOffset);
          switch (type) {
            // Only the first 水系 offset is kept. Both geometry groups share one layer object, and
            // ParseAreaDataFunction reads the second group straight after the first from that
            // offset.
            case TeleLayerType.水系:
              if (!m_dicLayerIndex.ContainsKey(TeleLayerType.水系)) {
                m_dicLayerIndex.Add(type, layerOffset + geomTypeCursor);
              }
              break;
            default:
              m_dicLayerIndex.Add(type, layerOffset + geomTypeCursor);
              break;
          }
        }
        // These reads only advance the reader. Each layer is placed explicitly with Locate before
        // it is parsed.
        if (shapeCount % 2 == 0) {
          teleViewReader.ReadByte();
        }
        teleViewReader.ReadSWS2();
        //解析每一种图元
        foreach (ViewLayerDataBase viewLayerData in viewData.Layers[layerIndices[i]].Values) {
          // Jump to the layer's recorded geometry offset, then run the parser registered for its
          // type.
          teleViewReader.Locate(m_dicLayerIndex[viewLayerData.LayerType]);
          s_viewDataParseFunction[viewLayerData.LayerType](teleViewReader, viewLayerData);
        }
      }
    }

    /// <summary>
    /// Called at the start of every Convert so no character table or offset map carries over from
    /// an earlier stream.
    /// </summary>
    private void ClearData() {
      m_wordsDict = null;
      m_dicLayerIndex = new TeleDictionary<int>();
    }

    /// <summary>
    /// DEBUG-only check; without DEBUG defined, calls to it are removed. It throws if the geometry
    /// type at offset is not PolygonData１.
    /// </summary>
    [Conditional("DEBUG")]
    static void DebugEnsureAreaType(byte[] dataBuffer, int offset) {
      TeleGeomType type = TeleConvertCore.ReadTeleGeomType(dataBuffer, offset);
      if (type != TeleGeomType.PolygonData１) {
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Calls to these DEBUG-only methods are removed without DEBUG, and their bodies do nothing.
    /// </summary>
    [Conditional("DEBUG")]
    static void DebugSplitError(bool splitResult) {
    }

    [Conditional("DEBUG")]
    static void DebugErrorPolygonProcessError(bool resultFlag) {
    }

    /// <summary>
    /// Each shape is stored as a point-count N1, one skipped N1, then one (x, y) byte pair per
    /// point. The first pass sums the points and counts empty shapes to size the arrays. The second
    /// pass, after Locate(tempCursor), fills Points and a line-list DrawIndex. A shape with n
    /// points gives n-1 segments, that is 2(n-1) indices, and no segment joins one shape to the
    /// next.
    /// </summary>
    private void ParseRoadPolylineDataFunction(TeleViewReader reader, ViewLayerDataBase viewData) {
      reader.ReadTeleGeomType();
      int[] pointCounts = new int[viewData.ShapeCount];
      int tempCursor = reader.Offset;
      int vertexArrayLength = 0;
      // Index 0 is read before the loop, so ShapeCount must be at least 1.
      pointCounts[0] = reader.ReadN1();
      vertexArrayLength += pointCounts[0];
      reader.SkipN1();
      reader.GoForward(pointCounts[0] * 2);
      int errorDotCount = 0;
      if (pointCounts[0] == 0) {
        errorDotCount++;
      }
      for (int shapeIndex = 1; shapeIndex < viewData.ShapeCount; shapeIndex++) {
        pointCounts[shapeIndex] = reader.ReadN1();
        reader.SkipN1();
        reader.GoForward(pointCounts[shapeIndex] * 2);
        if (pointCounts[shapeIndex] == 0) {
          errorDotCount++;
        }
        vertexArrayLength += pointCounts[shapeIndex];
      }
      RoadDataBase layerData = viewData as RoadDataBase;
      layerData.InitializeRoadShape(vertexArrayLength, viewData.ShapeCount - errorDotCount);
      short vertexIndex = 0;
      short indexIndex = 0;
      reader.Locate(tempCursor);
      int basis = 0;
      for (int shapeIndex = 0; shapeIndex < viewData.ShapeCount; shapeIndex++) {
        // This re-reads the same count byte that filled pointCounts, so basis ends up as the
        // number of vertices in earlier shapes.
        int lastIndex = reader.ReadN1();
        reader.SkipN1();
        for (int index = 0; index < pointCounts[shapeIndex] - 1; index++) {
          layerData.Points[vertexIndex].Position.X = reader.ReadByte();
          layerData.Points[vertexIndex].Position.Y = GetDecoratedRegularY(reader.ReadByte());
          // Each point except the last opens a segment to the next vertex slot.
          layerData.DrawIndex[indexIndex++] = vertexIndex;
          layerData.DrawIndex[indexIndex++] = (short)(vertexIndex + 1);
          ++vertexIndex;
        }
        // The last point goes to basis + n - 1, the slot the segment loop left for it. Example:
        // basis 5 and n 3 give slots 5 and 6 from the loop, and this point goes to slot 7.
        int absoluteIndex = pointCounts[shapeIndex] - 1;
        if (absoluteIndex > 0) {
          absoluteIndex += basis;
          layerData.Points[absoluteIndex].Position.X = reader.ReadByte();
          layerData.Points[absoluteIndex].Position.Y = GetDecoratedRegularY(reader.ReadByte());
          ++vertexIndex;
        }
        basis += lastIndex;
      }
    }
    
    /// <summary>
    /// Same layout and two passes as ParseRoadPolylineDataFunction, except that the second byte of
    /// each shape is a flag. For every shape with more than one point, the shape's first and last
    /// vertex indices are stored as a pair in CuspIndex. CoveredInfo records whether the start
    /// (0x10) and end (0x08) flag bits are set. MakeWideRoad then widens the lines using the
    /// per-shape point counts.
    /// </summary>
    private void ParseExtendedRoadPolylineDataFunction(TeleViewReader reader, ViewLayerDataBase viewData) {
      reader.ReadTeleGeomType();
      int[] pointCounts = new int[viewData.ShapeCount];
      int tempCursor = reader.Offset;
      int vertexArrayLength = 0;
      pointCounts[0] = reader.ReadN1();
      vertexArrayLength += pointCounts[0];
      reader.SkipN1();
      reader.GoForward(pointCounts[0] * 2);
      int errorDotCount = 0;
      if (pointCounts[0] == 0) {
        errorDotCount++;
      }
      for (int shapeIndex = 1; shapeIndex < viewData.ShapeCount; shapeIndex++) {
        pointCounts[shapeIndex] = reader.ReadN1();
        reader.SkipN1();
        reader.GoForward(pointCounts[shapeIndex] * 2);
        if (pointCounts[shapeIndex] == 0) {
          errorDotCount++;
        }
        vertexArrayLength += pointCounts[shapeIndex];
      }
      WideRoadDataBase layerData = viewData as WideRoadDataBase;
      layerData.InitializeRoadShape(vertexArrayLength, viewData.ShapeCount - errorDotCount);
      short vertexIndex = 0;
      short indexIndex = 0;
      reader.Locate(tempCursor);
      int basis = 0;
      int cuspIndexIndex = 0;
      for (int shapeIndex = 0; shapeIndex < viewData.ShapeCount; shapeIndex++) {
        int lastIndex = reader.ReadN1();
        int flag = reader.ReadByte();
        for (int index = 0; index < pointCounts[shapeIndex] - 1; index++) {
          layerData.Points[vertexIndex].Position.X = reader.ReadByte();
          layerData.Points[vertexIndex].Position.Y = GetDecoratedRegularY(reader.ReadByte());
          layerData.DrawIndex[indexIndex++] = vertexIndex;
          layerData.DrawIndex[indexIndex++] = (short)(vertexIndex + 1);
          ++vertexIndex;
        }
        int absoluteIndex = pointCounts[shapeIndex] - 1;
        if (absoluteIndex > 0) {
          int cuspBase = cuspIndexIndex * 2;
          // vertexIndex is the shape's last vertex slot here, so subtracting the count and adding
          // 1 gives its first slot. Example: basis 5 and n 3 give 7 - 3 + 1 = 5.
          layerData.CuspIndex[cuspBase] = vertexIndex - lastIndex + 1;
          layerData.CoveredInfo[cuspBase++] = (flag & START_CUSP_FLAG) != 0;
          layerData.CuspIndex[cuspBase] = vertexIndex;
          layerData.CoveredInfo[cuspBase] = (flag & END_CUSP_FLAG) != 0;
          cuspIndexIndex++;
          absoluteIndex += basis;
          layerData.Points[absoluteIndex].Position.X = reader.ReadByte();
          layerData.Points[absoluteIndex].Position.Y = GetDecoratedRegularY(reader.ReadByte());
          ++vertexIndex;
        }
        basis += lastIndex;
      }
      layerData.MakeWideRoad(pointCounts);
    }

    /// <summary>
    /// Same layout and two passes as the road parsers, sized by InitializeRailwayShape. Each shape
    /// is split into a first point, n-2 middle points and a last point. Distances gets the running
    /// length along the shape, restarting at 0 for each shape, before MakeWideRailway widens the
    /// lines.
    /// </summary>
    private void ParseRailwayData(TeleViewReader reader, ViewLayerDataBase viewData) {
      reader.ReadTeleGeomType();
      int[] pointCounts = new int[viewData.ShapeCount];
      int tempCursor = reader.Offset;
      int vertexArrayLength = 0;
      pointCounts[0] = reader.ReadN1();
      vertexArrayLength += pointCounts[0];
      reader.SkipN1();
      reader.GoForward(pointCounts[0] * 2);
      int errorDotCount = 0;
      if (pointCounts[0] == 0) {
        errorDotCount++;
      }
      for (int shapeIndex = 1; shapeIndex < viewData.ShapeCount; shapeIndex++) {
        pointCounts[shapeIndex] = reader.ReadN1();
        reader.SkipN1();
        reader.GoForward(pointCounts[shapeIndex] * 2);
        if (pointCounts[shapeIndex] == 0) {
          errorDotCount++;
        }
        vertexArrayLength += pointCounts[shapeIndex];
      }
      RailwayDataBase layerData = viewData as RailwayDataBase;
      layerData.InitializeRailwayShape(vertexArrayLength, viewData.ShapeCount - errorDotCount);
      short vertexIndex = 0;
      short indexIndex = 0;
      reader.Locate(tempCursor);
      int basis = 0;
      for (int shapeIndex = 0; shapeIndex < viewData.ShapeCount; shapeIndex++) {
        int lastIndex = reader.ReadN1();
        reader.SkipN1();
        float distance = 0;
        if (pointCounts[shapeIndex] > 0) {
          layerData.Points[vertexIndex].Position.X = reader.ReadByte();
          layerData.Points[vertexIndex].Position.Y = GetDecoratedRegularY(reader.ReadByte());
          // A single-point shape stores its point and distance 0 but opens no segment.
          if (pointCounts[shapeIndex] > 1) {
            layerData.DrawIndex[indexIndex++] = vertexIndex;
            layerData.DrawIndex[indexIndex++] = ((short)(vertexIndex + 1));
          }
          layerData.Distances[vertexIndex] = distance;
          ++vertexIndex;
        }
        // Each middle point opens a segment to the next slot and adds its distance from the
        // previous vertex to the running total.
        for (int index = 0; index < pointCounts[shapeIndex] - 2; index++) {
          var pointx = reader.ReadByte();
          layerData.Points[vertexIndex].Position.X = pointx;
          var pointy = GetDecoratedRegularY(reader.ReadByte());
          layerData.Points[vertexIndex].Position.Y = pointy;
          layerData.DrawIndex[indexIndex++] = vertexIndex;
          layerData.DrawIndex[indexIndex++] = ((short)(vertexIndex + 1));
          VertexPosition previous = layerData.Points[vertexIndex - 1];
          distance += (float)layerData.CalculateDistance(pointx, pointy, previous.Position.X, previous.Position.Y);
          layerData.Distances[vertexIndex] = distance;
          ++vertexIndex;
        }
        int absoluteIndex = pointCounts[shapeIndex] - 1;
        // The last point closes the final segment and adds its distance but opens no new segment.
        // For three points, Distances reads 0, d1, d1+d2.
        if (absoluteIndex > 0) {
          absoluteIndex += basis;
          var pointx = reader.ReadByte();
          layerData.Points[vertexIndex].Position.X = pointx;
          var pointy = GetDecoratedRegularY(reader.ReadByte());
          layerData.Points[vertexIndex].Position.Y = pointy;
          VertexPosition previous = layerData.Points[vertexIndex - 1];
          distance += (float)layerData.CalculateDistance(pointx, pointy, previous.Position.X, previous.Position.Y);
          layerData.Distances[vertexIndex] = distance;
          ++vertexIndex;
        }
        basis += lastIndex;
      }
      layerData.MakeWideRailway(pointCounts);
    }

    /// <summary>
    /// Capitals, municipalities, provincial capitals and special regions get 26. 市 gets 24,
    /// districts, towns and villages get 22, and road-number labels get 22. Any other category
    /// falls back to 20.
    /// </summary>
    private int GetFontSize(TextIconType textIconType) {
      //0首都, 1直辖市, 2省会, 3市, 4区县, 5特别行政区, 6乡镇, 7村, 8高速编号, 9国道编号, A省道编号, B县道编号, C其他
      switch (textIconType) {
        #region 字号
        case TextIconType.首都: //首都
        case TextIconType.直辖市: //直辖市
        case TextIconType.省会: //省会
        case TextIconType.特别行政区: //特别行政区
          return EXTRA_LARGE_FONT_SIZE;
        case TextIconType.市:
          return LARGE_FONT_SIZE;
        case TextIconType.区县: //区县
        case TextIconType.乡镇: //乡镇
        case TextIconType.村: //村
          return MIDDLE_FONT_SIZE;
        case TextIconType.高速编号: //高速编号
        case TextIconType.国道编号: //国道编号
        case TextIconType.省道编号: //省道编号
        case TextIconType.县道编号: //县道编号
          return ROAD_CODE_FONT_SIZE;
        default:
          return NORMAL_FONT_SIZE;
        #endregion
      }
    }

    /// <summary>
    /// Two passes over ShapeCount records. The first pass, between Encamp and ReturnCamp, only
    /// steps over each record and adds a placeholder item per kind, so the arrays get their sizes.
    /// The second pass re-reads the same records and parses each into the next element of the
    /// matching array. Only 记号Data３/４ and 文字Data１/５ produce items.
    /// </summary>
    private void ParseMarkDataFunction(TeleViewReader reader, ViewLayerDataBase viewData) {
      // The scratch lists are instance fields reused across layers, so they are emptied before
      // counting.
      m_LstMarkIcon.Clear();
      m_LstMarkText.Clear();
      m_LstTextData1.Clear();
      m_LstTextData5.Clear();
      MarkData markData = viewData as MarkData;
      TextBuilder textBuilder = new TextBuilder();
      // Starts at ShapeCount and gains one per 记号Data３ record. Its parity decides whether one
      // extra byte is skipped at the end; for example, 3 shapes with one 记号Data３ give 4, and no
      // byte is skipped.
      int includeCount = markData.ShapeCount;
      reader.Encamp();
      for (int i = 0; i < viewData.ShapeCount; i++) {
        TeleGeomType type = reader.ReadTeleGeomType();
        switch (type) {
          case TeleGeomType.记号Data３:
          // These fixed skip sizes, plus 4 bytes per counted line or entry, must stay in step with
          // the fields read by ParseMarkData3/4 and ParseTextData1/5. Otherwise the first pass
          // would land inside a record.
          reader.GoForward(11);
          m_LstMarkIcon.Add(new MarkIconDataItem());
          m_LstMarkText.Add(new MarkTextDataItem());
          includeCount++;
          break;
          case TeleGeomType.记号Data４:
          reader.GoForward(7);
          int charCount = reader.ReadN1();
          for (int j = 0; j < charCount; j++) {
            reader.GoForward(4);
          }
          m_LstMarkIcon.Add(new MarkIconDataItem());
          m_LstMarkText.Add(new MarkTextDataItem());
          break;
          case TeleGeomType.文字Data１:
          reader.GoForward(11);
          int confidenceCount = reader.ReadN1();
          for (int j = 0; j < confidenceCount; j++) {
            reader.GoForward(4);
          }
          m_LstTextData1.Add(new TextData1Item());
          break;
          case TeleGeomType.文字Data５:
          reader.GoForward(8);
          int charCount2 = reader.ReadN1();
          for (int j = 0; j < charCount2; j++) {
            reader.GoForward(4);
          }
          m_LstTextData5.Add(new TextData5Item());
          break;
        }
      }
      // The arrays are attached before the second pass, which then fills their elements in place.
      markData.MarkTextDatas = m_LstMarkText.ToArray();
      markData.MarkIconDatas = m_LstMarkIcon.ToArray();
      markData.Text1Datas = m_LstTextData1.ToArray();
      markData.Text5Datas = m_LstTextData5.ToArray();
      reader.ReturnCamp();
      int markIndex = 0;
      int markTextIndex = 0;
      int text1Index = 0;
      int text5Index = 0;
      for (int i = 0; i < viewData.ShapeCount; i++) {
        TeleGeomType type = reader.ReadTeleGeomType();
        switch (type) {
          case TeleGeomType.记号Data１:
          break;
          case TeleGeomType.记号Data２:
          break;
          case TeleGeomType.记号Data３:
          // Each kind keeps its own running index, so records of different kinds can be
          // interleaved in the stream.
          ParseMarkData3(reader, markData.MarkTextDatas[markTextIndex++], (viewData as MarkData).MarkIconDatas[markIndex++]);
          break;
          case TeleGeomType.记号Data４:
          ParseMarkData4(reader, markData.MarkTextDatas[markTextIndex++], (viewData as MarkData).MarkIconDatas[markIndex++]);
          break;
          case TeleGeomType.文字Data１:
          ParseTextData1(reader, markData.Text1Datas[text1Index++]);
          break;
          case TeleGeomType.文字Data５:
          ParseTextData5(reader, markData.Text5Datas[text5Index++]);
          break;
        }
      }
      if (includeCount % 2 != 0) {
        reader.SkipByte();
      }
    }

    /// <summary>
    /// Reads the position, category, scale and character range. When confidenceCount is above 0,
    /// the label follows a path. The characters are taken unconverted, the first one sits at the
    /// label position, each later one gets its own I2 pair, and the order is reversed if the label
    /// runs against m_CenterVector. Otherwise the label is regular text, with each character passed
    /// through SBCToDBCConverter.
    /// </summary>
    private void ParseTextData1(TeleViewReader reader, TextData1Item textData) {
      StringBuilder builder = new StringBuilder();
      #region Data Processing
      int x = reader.ReadI2();
      int y = reader.ReadI2();
      textData.TextPosition = new Vector2(x, y);
      textData.TextIconType = (TextIconType)reader.ReadN2();
      textData.FontSize = GetFontSize(textData.TextIconType);
      textData.TextScale = (byte)reader.ReadN1();
      int beginCharIndex = reader.ReadD2();
      int charCount = reader.ReadN1();
      reader.ReadN1();
      int confidenceCount = reader.ReadN1();
      if (confidenceCount > 0) {
        for (int i = beginCharIndex; i < beginCharIndex + charCount; i++) {
          char ch;
          // Indices absent from the character table are dropped, so Text can be shorter than
          // charCount. The position loop below uses the text length, not charCount.
          if (m_wordsDict.TryGetValue((short)i, out ch)) {
            builder.Append(ch);
          }
        }
        textData.Text = builder.ToString();
        int length = textData.Text.Length;
        textData.Regular = false;
        //*********判断文字排列方式*********
        textData.WordPositions = new Vector2[length];
        textData.WordPositions[0].X = x;
        textData.WordPositions[0].Y = y;
        for (int i = 1; i < length; i++) {
          int posX = reader.ReadI2();
          int posY = reader.ReadI2();
          textData.WordPositions[i].X = posX;
          textData.WordPositions[i].Y = posY;
        }
        Vector2 vector = textData.WordPositions[length - 1] - textData.WordPositions[0];
        // Example with reference (1, -1): a label from (0, 0) to (10, 0) gives cos ≈ 0.707, which
        // is 45°, so it is kept. From (10, 0) to (0, 0) gives 135°, so the positions are reversed.
        // A zero-length vector yields NaN, which fails the comparison and leaves the order
        // unchanged.
        double angle = Math.Acos(Vector2.Dot(vector, m_CenterVector) / (vector.Length() * (m_CenterVector.Length())));
        if (angle > PI_OVER_2) {
          Array.Reverse(textData.WordPositions, 0, length);
        }
        //*********判断文字排列方式*********
        #endregion
      } else {
        //********
        for (int i = beginCharIndex; i < beginCharIndex + charCount; i++) {
          char ch;
          if (m_wordsDict.TryGetValue((short)i, out ch)) {
            builder.Append(GB2312Encoding.SBCToDBCConverter(ch));
          }
        }
        textData.Text = builder.ToString();
        int length = textData.Text.Length;
        textData.Regular = true;
        //********
      }
    }

    /// <summary>
    /// Multi-line label: each line is a start index D2, a count N1 and one skipped N1. Lines are
    /// joined with newlines, with none after the last line.
    /// </summary>
    private void ParseTextData5(TeleViewReader reader, TextData5Item textData) {
      StringBuilder builder = new StringBuilder();
      int x = reader.ReadI2();
      int y = reader.ReadI2();
      textData.TextPosition = new Vector2(x, y);
      textData.TextIconType = (TextIconType)reader.ReadN2();
      textData.FontSize = GetFontSize(textData.TextIconType);
      textData.TextScale = (byte)reader.ReadN1();
      int sourceFontHeight = reader.ReadN1();
      int lineCount = reader.ReadN1();
      for (int k = 0; k < lineCount; k++) {
        int begin = reader.ReadD2();
        int count = reader.ReadN1();
      reader.ReadN1();
        for (int i = begin; i < begin + count; i++) {
          char ch;
          if (m_wordsDict.TryGetValue((short)i, out ch)) {
            builder.Append(GB2312Encoding.SBCToDBCConverter(ch));
          }
        }
        if (k < lineCount - 1) {
          builder.AppendLine();
        }
      }
      textData.Text = builder.ToString();
    }

    /// <summary>
    /// Scratch lists used by ParseMarkDataFunction to count records per kind in its first pass.
    /// </summary>
    List<MarkIconDataItem> m_LstMarkIcon = new List<MarkIconDataItem>();
    List<MarkTextDataItem> m_LstMarkText = new List<MarkTextDataItem>();
    List<TextData1Item> m_LstTextData1 = new List<TextData1Item>();
    List<TextData5Item> m_LstTextData5 = new List<TextData5Item>();

    /// <summary>
    /// Icon and multi-line text placed at the same byte position. IconKey doubles as the text
    /// category, so it also picks the font size. Only the low 3 bits of the flag give the
    /// orientation; for example, 0x0D gives 5.
    /// </summary>
    private void ParseMarkData4(TeleViewReader reader, MarkTextDataItem textData, MarkIconDataItem iconData) {
      StringBuilder builder = new StringBuilder();
      float x = reader.ReadN1();
      float y = reader.ReadN1();
      textData.TextPosition = new Vector2(x, y);
      iconData.IconPosition = new Vector2(x, y);
      iconData.IconScale = (byte)reader.ReadN1();
      iconData.IconKey = (ushort)reader.ReadN2();
      textData.TextIconType = (TextIconType)iconData.IconKey;
      textData.FontSize = GetFontSize(textData.TextIconType);
      textData.TextScale = (byte)reader.ReadN1();
      int orientationFlag = reader.ReadN1();
      textData.Orientation = (TextOrientation)(orientationFlag & 0x07);
      int lineCount = reader.ReadN1();
      for (int k = 0; k < lineCount; k++) {
        int begin = reader.ReadD2();
        int count = reader.ReadN1();
        reader.ReadN1();
        for (int i = begin; i < begin + count; i++) {
          char ch;
          if (m_wordsDict.TryGetValue((short)i, out ch)) {
            builder.Append(GB2312Encoding.SBCToDBCConverter(ch));
          }
        }
        if (k < lineCount - 1) {
          builder.AppendLine();
        }
      }
      textData.Text = builder.ToString();
    }

    /// <summary>
    /// Single-line version of ParseMarkData4: the same icon and text fields, followed by one
    /// character range and one skipped N1.
    /// </summary>
    private void ParseMarkData3(TeleViewReader reader, MarkTextDataItem textData, MarkIconDataItem iconData) {
      StringBuilder builder = new StringBuilder();
      float x = reader.ReadN1();
      float y = reader.ReadN1();
      textData.TextPosition = new Vector2(x, y);
      iconData.IconPosition = new Vector2(x, y);
      iconData.IconScale = (byte)reader.ReadN1();
      iconData.IconKey = (ushort)reader.ReadN2();
      textData.TextIconType = (TextIconType)iconData.IconKey;
      textData.FontSize = GetFontSize(textData.TextIconType);
      textData.TextScale = (byte)reader.ReadN1();
      int orientationFlag = reader.ReadN1();
      textData.Orientation = (TextOrientation)(orientationFlag & 0x07);
      int begin = reader.ReadD2();
      int count = reader.ReadN1();
      reader.ReadN1();
      for (int i = begin; i < begin + count; i++) {
        char ch;
        if (m_wordsDict.TryGetValue((short)i, out ch)) {
          builder.Append(GB2312Encoding.SBCToDBCConverter(ch));
        }
      }
      textData.Text = builder.ToString();
    }

    /// <summary>
    /// Handles one or two geometry groups; the second exists only when ReadLayerDataInfo merged a
    /// 水系 entry. CreateVertexAndIndex sizes the arrays first and puts the reader back. Each group's
    /// kind is peeked from its first record: PolygonData１ groups are fan-triangulated, and 道路Data
    /// groups are borders widened into triangle strips by ConvertAreaBorder.
    /// </summary>
    private void ParseAreaDataFunction(TeleViewReader reader, ViewLayerDataBase viewData) {
      AreaDataBase layerData = viewData as AreaDataBase;
      m_geomCountArray[0] = layerData.ShapeCount;
      m_geomCountArray[1] = layerData.SecondShapCount;
      m_shapeLayerCount = layerData.SecondShapCount == 0 ? 1 : 2;
      CreateVertexAndIndex(layerData, reader);
      int vertexIndex = 0;
      int indexIndex = 0;
      int indexBase = 0;
      for (int i = 0; i < m_shapeLayerCount; i++) {
        int shapeCount = m_geomCountArray[i];
        TeleGeomType typeFirent = reader.PeekTeleGeomType();
        switch (typeFirent) {
          case TeleGeomType.PolygonData１:
          #region 实心
          for (int j = 0; j < shapeCount; j++) {
            TeleGeomType type = reader.ReadTeleGeomType();
            switch (type) {
              case TeleGeomType.PolygonData１:
              int ptCount = reader.ReadN1();
              // Only ptCount - 1 points are stored, so the last pair is not kept. Polygons of 3 or
              // fewer points add nothing but are still skipped by GoForward below.
              if (ptCount > 3) {
                byte[] dataBuffer = reader.DataBuffer;
                int offset = reader.Offset;
                int tempVertexIndex = vertexIndex;
                for (int k = 0; k < ptCount - 1; k++) {
                  // Points are read straight from the buffer, so the reader does not move until
                  // GoForward after the switch.
                  Vector3 position = new Vector3(dataBuffer[offset++], GetDecoratedRegularY(dataBuffer[offset++]), 0);
                  layerData.Points[vertexIndex++].Position = position;
                }
                Vector3 firstPos = layerData.Points[tempVertexIndex].Position;
                Vector3 secondPos = layerData.Points[tempVertexIndex + 1].Position;
                int contourDegree = 0;
                // The winding is taken from the first later point that is not in line with the
                // first two vertices.
                for (int ii = 2; ii < ptCount - 1; ii++) {
                  Vector3 thirdPos = layerData.Points[tempVertexIndex + ii].Position;
                  contourDegree = JudgeTriangleDirection(firstPos.X, firstPos.Y, secondPos.X, secondPos.Y, thirdPos.X, thirdPos.Y);
                  if (contourDegree != 0) {
                    break;
                  }
                }
                switch (contourDegree) {
                  // Fan from the first vertex: triangles (0, k, k+1) for k from 1 to ptCount-3.
                  // Example: ptCount 6 stores 5 vertices and emits (0,1,2), (0,2,3), (0,3,4). That
                  // is the (ptCount-3)*3 indices counted by CreateVertexAndIndex.
                  case 1:
                  for (int k = 1; k < ptCount - 2; k++) {
                    layerData.DrawIndex[indexIndex++] = (short)tempVertexIndex;
                    int baseIndex = tempVertexIndex + k;
                    layerData.DrawIndex[indexIndex++] = (short)baseIndex;
                    layerData.DrawIndex[indexIndex++] = (short)(baseIndex + 1);
                  }
                  break;
                  case 0:
                  // When all points are in line, no triangles are made, and the stored vertices
                  // are given back by moving vertexIndex back.
                  if (vertexIndex >= ptCount - 1) {
                    vertexIndex = vertexIndex - (ptCount - 1);
                  }
                  break;
                  case -1:
                  // The same triangles with reversed vertex order, e.g. (0,4,3), (0,3,2), (0,2,1)
                  // for ptCount 6, so both windings come out the same way round.
                  for (int k = ptCount - 2; k > 1; k--) {
                    layerData.DrawIndex[indexIndex++] = (short)tempVertexIndex;
                    int baseIndex = tempVertexIndex + k;
                    layerData.DrawIndex[indexIndex++] = (short)baseIndex;
                    layerData.DrawIndex[indexIndex++] = (short)(baseIndex - 1);
                  }
                  break;
                }
              }
              reader.GoForward(ptCount * 2);
              break;
              default:
              throw new NotImplementedException();
            }
          }
          #endregion

          break;
          case TeleGeomType.道路Data:
          #region 道路

          byte dataLevel = layerData.Host.BlockId.Level;
          // The border width is scaled by the minimum map scale of this block's level.
          int denominator = TeleRule.Levels[(int)dataLevel].MinMapScale;
          reader.SkipTeleGeomType();
          for (int j = 0; j < shapeCount; j++) {
            int lineCount = reader.ReadN1();
            reader.SkipN1();
            // lineCount byte pairs give lineCount points, and 2*lineCount vertices are drawn with
            // width 3.
            VertexPosition[] verteices = ConvertAreaBorder(reader.DataBuffer, reader.Offset, lineCount * 2, (int)dataLevel, denominator, 3);
            AddPolygons(layerData, verteices, ref vertexIndex, ref indexIndex, ref indexBase);
            reader.GoForward(lineCount * 2);
          }
          #endregion
          break;
          default:
          throw new NotImplementedException();
        }
      }
    }

    /// <summary>
    /// 添加顶点数据和索引
    /// </summary>
    /// <param name="viewData">面数据对象</param>
    /// <param name="data">原始顶点数据</param>
    /// <param name="offset">在<paramref name="data"/>中的偏移</param>
    /// <param name="count">顶点数目,确保<paramref name="data"/>有足够长</param>
    /// <param name="indices">指定数据</param>
    /// <param name="vertexIndex"> 本次要放行的下标，传入需要往此位置后继续追加</param>
    /// <param name="indexIndex"> 索引计数器，同上</param>
    public static void AddPolygons(AreaDataBase viewData, byte[] data, int offset, int count, List<int> indices
      , ref int vertexIndex, ref int indexIndex, ref int indexBase) {
      //填入顶点数组
      for (int i = 0; i < count - 1; i++) {
        // Points and DrawIndex grow by 512 slots whenever they are full, copying the old contents,
        // so callers of this overload do not need to pre-size them. Each polygon contributes count
        // - 1 vertices.
        if (vertexIndex >= viewData.Points.Length) {
          VertexPosition[] buffer = new VertexPosition[viewData.Points.Length+512];
          Array.Copy(viewData.Points, buffer, viewData.Points.Length);
          viewData.Points = buffer;
        }
        viewData.Points[vertexIndex++].Position =
            new Vector3(data[offset++], GetDecoratedRegularY(data[offset++]), 0);
      }
      //填入绘制索引数组
      for (int i = 0; i < indices.Count; i++) {
        if (indexIndex >= viewData.DrawIndex.Length) {
          short[] buffer = new short[viewData.DrawIndex.Length+512];
          Array.Copy(viewData.DrawIndex,buffer,viewData.DrawIndex.Length);
          viewData.DrawIndex= buffer;
        }
        // Indices are relative to the polygon's first vertex, which indexBase holds on entry.
        // Example: indexBase 10 and indices [0, 1, 2] give 10, 11, 12. The line after it moves
        // indexBase to the next free vertex.
        viewData.DrawIndex[indexIndex++] = (short)(indexBase + indices[i]);
      }
      indexBase = vertexIndex;
    }

    /// <summary>
    /// 添加边界顶点数据，每两对顶点组成两个三角形。
    /// </summary>
    /// <param name="viewData">面数据对象</param>
    /// <param name="data">原始顶点数据</param>
    public static void AddPolygons(AreaDataBase viewData, VertexPosition[] data, ref int vertexIndex
      , ref int indexIndex, ref int indexBase) {
      // Vertices come in left/right pairs, one pair per border point. Each two neighbouring pairs
      // give triangles (i, i+1, i+2) and (i+1, i+3, i+2). Example: 6 vertices give 4 triangles,
      // the 6 indices per segment counted in CreateVertexAndIndex. Unlike the byte overload, this
      // one does not grow the arrays.
      for (int i = 0, count = data.Length - 2; i < count; i += 2) {
        viewData.DrawIndex[indexIndex++] = (short)(vertexIndex + i);
        viewData.DrawIndex[indexIndex++] = (short)(vertexIndex + i + 1);
        viewData.DrawIndex[indexIndex++] = (short)(vertexIndex + i + 2);
        viewData.DrawIndex[indexIndex++] = (short)(vertexIndex + i + 1);
        viewData.DrawIndex[indexIndex++] = (short)(vertexIndex + i + 3);
        viewData.DrawIndex[indexIndex++] = (short)(vertexIndex + i + 2);
      }
      Array.Copy(data, 0, viewData.Points, vertexIndex, data.Length);
      vertexIndex += data.Length;
      indexBase = vertexIndex;
    }

    /// <summary>
    /// A dry run with the same branching as ParseAreaDataFunction that only sums array sizes, then
    /// allocates and puts the reader back. A polygon of ptCount points needs ptCount-1 vertices and
    /// (ptCount-3)*3 indices; for example, 6 points need 5 and 9. A border of lineCount points
    /// needs 2*lineCount vertices and (lineCount-1)*6 indices.
    /// </summary>
    private void CreateVertexAndIndex(AreaDataBase layerData, TeleViewReader reader) {
      #region 预计数量
      reader.Encamp();
      int vertexArrayLength = 0;
      int indexArrayLength = 0;
      for (int i = 0; i < m_shapeLayerCount; i++) {
        int shapeCount = m_geomCountArray[i];
        TeleGeomType typeFirent = reader.PeekTeleGeomType();
        switch (typeFirent) {
          case TeleGeomType.PolygonData１:
          for (int j = 0; j < shapeCount; j++) {
            TeleGeomType type = reader.ReadTeleGeomType();
            // Every record in a PolygonData１ group must also be PolygonData１, or counting stops
            // with an exception.
            if (type != TeleGeomType.PolygonData１) {
              throw new NotImplementedException();
            }
            int ptCount = reader.ReadN1();
            reader.GoForward(ptCount * 2);
            vertexArrayLength += ptCount - 1;
            indexArrayLength += ((ptCount - 3) * 3);
          }
          break;
          case TeleGeomType.道路Data:
          reader.SkipTeleGeomType();
          for (int j = 0; j < shapeCount; j++) {
            int lineCount = reader.ReadN1();
            reader.SkipN1();
            reader.GoForward(lineCount * 2);
            vertexArrayLength += lineCount * 2;
            indexArrayLength += ((lineCount - 1) * 6);
          }
          break;
          default:
          throw new NotImplementedException();
        }
      }
      layerData.CreateCapacity(vertexArrayLength, indexArrayLength);
      reader.ReturnCamp();
      #endregion
    }

    /// <summary>
    /// 把面的边界线转换为带宽度的顶点数据
    /// </summary>
    private static VertexPosition[] ConvertAreaBorder(byte[] sourceData, int dataStart, int dataLength, int level, double scale, double width) {
      // Widens a border polyline into a vertex pair per point, placed at point ± step.
      // Preconditions: the buffer must reach dataStart + dataLength, and dataLength must be even.
      // There must be at least two points, because pointCache[1] is read unconditionally.
      if (sourceData.Length < dataStart + dataLength) {
        throw new ArgumentException("数据sourceData长度不够");
      }
      if (dataLength % 2 != 0) {
        throw new ArgumentException("dataLength错误");
      }
      double unitLatDegree = 0.3809771047413016;
      #region 纬线转换 求纬线度分秒转换的米数（纬度间距）
      unitLatDegree = unitLatDegree / TeleRule.Levels[level].LatUnit;
      #endregion
      // The offset length per side is width times the level-adjusted unit times scale.
      double drawWidth = width * unitLatDegree * scale;
      int pointCount = dataLength / 2;
      Vector2[] pointCache = new Vector2[pointCount];
      VertexPosition[] verteices = new VertexPosition[pointCount * 2];
      pointCache[0].X = sourceData[dataStart++];
      pointCache[0].Y = GetDecoratedRegularY(sourceData[dataStart++]);
      pointCache[1].X = sourceData[dataStart++];
      pointCache[1].Y = GetDecoratedRegularY(sourceData[dataStart++]);
      Vector2 aPoint = pointCache[0];
      Vector2 pPoint = pointCache[1];
      // sPoint lies 10 units along +x from pPoint, giving a horizontal reference. The angle from
      // it to the first segment plus π/2 is the offset direction at the start point.
      Vector2 sPoint = new Vector2(pPoint.X + 10, pPoint.Y);
      double midAngle = CalcVectorAngle(sPoint.X, sPoint.Y, pPoint.X, pPoint.Y, aPoint.X, aPoint.Y) + PI_OVER_2;
      Vector2 step = new Vector2();
      // When the angle is NaN, step keeps its previous value, which is zero at the start, so both
      // vertices collapse onto the point.
      if (!double.IsNaN(midAngle)) {
        step.X = (float)(drawWidth * Math.Cos(midAngle));
        step.Y = (float)(drawWidth * Math.Sin(midAngle));
      }
      verteices[0].Position.X = pointCache[0].X + step.X;
      verteices[0].Position.Y = pointCache[0].Y + step.Y;
      verteices[1].Position.X = pointCache[0].X - step.X;
      verteices[1].Position.Y = pointCache[0].Y - step.Y;
      #region 顶点边缘计算
      for (int i = 1; i < pointCount - 1; i++) {
        pointCache[i + 1].X = sourceData[dataStart++];
        pointCache[i + 1].Y = GetDecoratedRegularY(sourceData[dataStart++]);
        aPoint = pointCache[i - 1];
        pPoint = pointCache[i];
        sPoint = pointCache[i + 1];
        // angle1 is half the corner angle at pPoint between the previous and next points, and
        // angle2 is the angle between the incoming side and the horizontal reference. Their
        // difference is the offset direction at this corner.
        double angle1 = CalcVectorAngle(aPoint.X, aPoint.Y, pPoint.X, pPoint.Y, sPoint.X, sPoint.Y) / (double)2;
        sPoint.X = pPoint.X + 10;
        sPoint.Y = pPoint.Y;
        double angle2 = CalcVectorAngle(aPoint.X, aPoint.Y, pPoint.X, pPoint.Y, sPoint.X, sPoint.Y);
        midAngle = angle1 - angle2;
        if (!(double.IsNaN(midAngle))) {
          step.X = (float)(drawWidth * Math.Cos(midAngle));
          step.Y = (float)(drawWidth * Math.Sin(midAngle));
        }
        int vertexBase = 2 * i;
        verteices[vertexBase].Position.X = pointCache[i].X + step.X;
        verteices[vertexBase].Position.Y = pointCache[i].Y + step.Y;
        verteices[vertexBase + 1].Position.X = pointCache[i].X - step.X;
        verteices[vertexBase + 1].Position.Y = pointCache[i].Y - step.Y;
      }
      #endregion
      // The end point uses the segment back to the point before it and subtracts π/2 instead of
      // adding it.
      aPoint = pointCache[pointCount - 1];
      pPoint = pointCache[pointCount - 2];
      sPoint = new Vector2(pPoint.X + 10, pPoint.Y);
      midAngle = CalcVectorAngle(sPoint.X, sPoint.Y, pPoint.X, pPoint.Y, aPoint.X, aPoint.Y) - PI_OVER_2;
      if (!(double.IsNaN(midAngle))) {
        step.X = (float)(drawWidth * Math.Cos(midAngle));
        step.Y = (float)(drawWidth * Math.Sin(midAngle));
      }
      int baseIndex = 2 * (pointCount - 1);
      verteices[baseIndex].Position.X = pointCache[pointCount - 1].X + step.X;
      verteices[baseIndex].Position.Y = pointCache[pointCount - 1].Y + step.Y;
      verteices[baseIndex + 1].Position.X = pointCache[pointCount - 1].X - step.X;
      verteices[baseIndex + 1].Position.Y = pointCache[pointCount - 1].Y - step.Y;
      return verteices;
    }

    ///<summary>
    /// 计算两个矢量之间的夹角
    ///</summary>
    ///<remarks>求两个矢量之间的夹角 公式是：a*b=|a||b|Cos夹角
    ///可以设置一个矢量的起点为原点来计算
    ///公式的情况针对整个圆周所有象限（360范围内的情况）</remarks>
    private static double CalcVectorAngle(double sx, double sy, double px, double py, double ex, double ey) {
      // Angle at P from PS to PE by the law of cosines, with the cosine clamped to [-1, 1]. The
      // signed area from the same cross-product formula as JudgeTriangleDirection then turns it
      // into [0, 2π). Example: S=(1,0), P=(0,0), E=(0,1) gives π/2, and E=(0,-1) gives a negative
      // area, so the result is 3π/2.
      double x = 0.0f;
      double y = 0.0f;
      x = sx - px;
      y = sy - py;
      double a = Math.Sqrt(x * x + y * y); //abs(A)
      x = ex - px;
      y = ey - py;
      double b = Math.Sqrt(x * x + y * y); //abs(B)
      x = ex - sx;
      y = ey - sy;
      double c = Math.Sqrt(x * x + y * y); //abs(A)-abs(B) 
      double dAngle = 0.0f;
      // If a or b is zero, the division yields NaN, and the clamp leaves NaN in place because
      // comparisons with NaN are false. Acos then returns NaN, which callers test for with IsNaN.
      if ((a == 0.0f && b == 0.0f) || (a == 0.0f && c == 0.0f) || (b != 0.0f || c != 0.0f)) {
        dAngle = a * a + b * b - c * c;
        double cosx = dAngle / (2 * a * b);
        dAngle = Math.Acos(cosx < -1.0f ? -1.0f : (cosx > 1.0f ? 1.0f : cosx));
      }
      double dMultiple = 0.0f;
      a = px * (sy - ey);
      b = sx * (ey - py);
      c = ex * (py - sy);
      dMultiple = a + b + c;
      if (dMultiple < 0.0f) {
        dAngle = MathHelper.TwoPi - dAngle;
      }
      return dAngle;
    }

    /// <summary>
    /// 判断三角形p是素线S-E的左侧还是右侧,
    /// 回传值:  +1: S-E右侧, -1:S-E左侧 ,0:在S-E上
    /// </summary>
    /// <param name="sx"> S点横坐标</param>
    /// <param name="sy"> S点纵坐标</param>
    /// <param name="px"> P点横坐标</param>
    /// <param name="py"> P点纵坐标</param>
    /// <param name="ex"> E点横坐标</param>
    /// <param name="ey"> E纵坐标</param>
    private static int JudgeTriangleDirection(float sx, float sy, float px, float py, float ex, float ey) {
      // Twice the signed area of S, P, E; values within ±0.01 count as collinear and return 0.
      // Example: S=(0,0), P=(1,0), E=(1,1) gives -1, so the result is -1.
      float last = px * (sy - ey) + sx * (ey - py) + ex * (py - sy);
      if (last < MIN_PERMIT) {
        return -1;
      } else if (last > MAX_PERMIT) {
        return +1;
      } else {
        return 0;
      }
    }
  }
}
