/*
 * Base for a layer's view data, carrying its layer type, shape count, owning ViewData and two
 * settable state flags; subclasses supply Dispose.
 */
using System.Windows;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.View
{
    public abstract class ViewLayerDataBase
    {
        /// <summary>
        /// This constructor leaves ShapeCount at 0 and Host null.
        /// </summary>
        public ViewLayerDataBase(TeleLayerType layerType)
        {
            LayerType = layerType;
        }

        public TeleLayerType LayerType { get; private set; }

        public int ShapeCount { get; protected set; }

        public ViewData Host { get; private set; }

        public bool IsFresh { get; set; }

        public bool NeedUpdate { get; set; }

        public abstract void Dispose();

        public ViewLayerDataBase(TeleLayerType layerType, int shapeCount, ViewData host)
        {
            LayerType = layerType;
            ShapeCount = shapeCount;
            Host = host;
        }
    }
}
