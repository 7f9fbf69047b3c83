/*
 * Represents one map block and the layer data loaded for it, held as a dictionary of layers, each
 * a TeleDictionary of layer data. Construction locates the block's lower-left geographic corner.
 * CalculateViewMatrix builds the camera view for the block from that corner; until then ViewMatrix
 * stays the default all-zero matrix. SetFresh and SetUpdate flag every layer item for rebuilding,
 * and Dispose disposes them all. Equality and ordering follow the BlockId alone.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public sealed class ViewData : IEquatable<ViewData>, IComparable<ViewData>, IDisposable
    {
        #region 属性
        /// <summary>
        /// 获取空图层字典
        /// </summary>
        private static readonly LayerDictionary<TeleDictionary<ViewLayerDataBase>> s_emptyLayer =
            new LayerDictionary<TeleDictionary<ViewLayerDataBase>>();

        /// <summary>
        /// 地图数据集
        /// </summary>
        public readonly LayerDictionary<TeleDictionary<ViewLayerDataBase>> Layers;

        public bool IsVirtualViewData { get; private set; }

        /// <summary>
        /// 获取比例尺级别
        /// </summary>
        public int Level
        {
            get { return this.BlockId.Level; }
        }

        /// <summary>
        /// 获取行列号
        /// </summary>
        public int X
        {
            get { return this.BlockId.X; }
        }

        /// <summary>
        /// 获取列行号
        /// </summary>
        public int Y
        {
            get { return this.BlockId.Y; }
        }

        /// <summary>
        /// 获取左下标注关联点
        /// </summary>
        public Vector2 LBPoint { get; private set; }
        /// <summary>
        /// 获取和相机相关的视角矩阵
        /// </summary>
        public Matrix ViewMatrix { get; private set; }

        /// <summary>
        /// 地图地块唯一ID
        /// </summary>
        public readonly BlockId BlockId;

        #endregion

        #region 构造函数
        public ViewData(BlockId blockId)
            : this(blockId, new LayerDictionary<TeleDictionary<ViewLayerDataBase>>())
        {
        }

        /// <summary>
        /// 构造函数，使用指定的图层集合初始化<see cref="ViewData"/>实例。
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="layers"></param>
        private ViewData(BlockId blockId, LayerDictionary<TeleDictionary<ViewLayerDataBase>> layers)
        {
            this.BlockId = blockId;
            var x = blockId.X;
            var y = blockId.Y;
            var levelInfo = TeleRule.Levels[blockId.Level];
            // The callback stores the corner coordinates in LBLong and LBLat, which
            // CalculateViewMatrix later hands to the camerist.
            LevelHelper.LocateBlock(x, y, levelInfo, (longValue, latValue) =>
            {
                this.LBLong = longValue;
                this.LBLat = latValue;
            });
            this.Layers = layers;
            this.IsVirtualViewData = false;
            this.NeededDispose = false;
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 创建虚假<see cref="ViewData"/>
        /// </summary>
        /// <param name="blockId"></param>
        /// <returns></returns>
        public static ViewData CreateVirtualViewData(BlockId blockId)
        {
            // Virtual data uses the LayerDictionary's Empty member instead of a new dictionary.
            // The initializer then sets IsVirtualViewData, which the constructor left false.
            return new ViewData(blockId, LayerDictionary<TeleDictionary<ViewLayerDataBase>>.Empty)
                {
                    IsVirtualViewData = true
                };
        }
        #endregion

        #region IEquatable<IMapBlock> 成员

        public bool Equals(ViewData other)
        {
            // Two instances are equal when they are for the same block, whatever layers they hold.
            return this.BlockId.Equals(other.BlockId);
        }

        #endregion

        #region IComparable<BaseMapBlock> 成员

        public int CompareTo(ViewData other)
        {
            return this.BlockId.CompareTo(other.BlockId);
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// 将当前实例的简明信息描述写入字符串。
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return String.Format("ID = {0}, LayerCount = {1}, Age = {2}", this.BlockId, this.Layers.Count, this.TimeLine);
        }

        #endregion
        /// <summary>
        /// 设置是否过期
        /// </summary>
        /// <param name="zoomedTime"></param>
        public void SetFresh(int zoomedTime)
        {
            // m_cookedTime starts at 0, so SetFresh(0) on a new block does nothing. SetFresh(3)
            // marks every item and stores 3, which makes a repeat SetFresh(3) do nothing.
            if (zoomedTime == this.m_cookedTime)
            {
                return;
            }
            foreach (var layerPair in this.Layers)
            {
                foreach (var layerData in layerPair.Value.Values)
                {
                    // IsFresh is set only here; SetUpdate sets NeedUpdate alone.
                    layerData.IsFresh = true;
                    layerData.NeedUpdate = true;
                }
            }

            this.m_cookedTime = zoomedTime;
        }

        /// <summary>
        /// 向<see cref="Layers"/>加入指定编号的空图层。
        /// </summary>
        /// <param name="layerNumber">图层编号</param>
        public void AddLayer(int layerNumber)
        {
            Layers.Add(layerNumber, new TeleDictionary<ViewLayerDataBase>());
        }

        public void CalculateViewMatrix(RegularCameristBase camerist)
        {
            // ViewMatrix keeps this result until the next call; it is not recomputed when the
            // camera changes.
            this.ViewMatrix = camerist.GetViewMatrix(this.LBLong, this.LBLat);
        }

        public void SetUpdate()
        {
            foreach (var layerPair in this.Layers)
            {
                foreach (var layerData in layerPair.Value.Values)
                {
                    layerData.NeedUpdate = true;
                }
            }
        }

        #region IDispose Imple

        public void Dispose()
        {
            // Disposes each layer item but leaves the dictionaries and their entries in place, so
            // the items can still be reached through Layers afterwards.
            foreach (var layerSet in this.Layers)
            {
                foreach (var keyValue in layerSet.Value)
                {
                    keyValue.Value.Dispose();
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                // True when no layer has been added, even if the added layers are themselves
                // empty.
                return this.Layers.Count == 0;
            }
        }
        #endregion

        #region 异步处理

        /// <summary>
        /// Shown by ToString as Age; nothing in this class changes it.
        /// </summary>
        internal int TimeLine;
        /// <summary>
        /// The zoom time last passed to SetFresh.
        /// </summary>
        private int m_cookedTime;
        public double LBLong;
        public double LBLat;

        // 同步锁
        public volatile bool NeededDispose; // 计划释放，数据已经被清理
        /// <summary>
        /// This flag and NeededDispose are volatile, so a value written on one thread is read fresh
        /// on another without a lock; both start false.
        /// </summary>
        public volatile bool Using; // 渲染使用中

        #endregion
    }
}
