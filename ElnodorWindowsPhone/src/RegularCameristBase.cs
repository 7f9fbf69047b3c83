using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// Films a map through a block grid (GetLevels): picks the level for the screen's scale, lists
    /// the blocks on screen and gives each block the view matrix that draws its regular
    /// coordinates (x, and y times 0.8673014681739293) where the screen shows them.
    /// </summary>
    public abstract class RegularCameristBase
    {
        private BlockId[] m_cameraBlocks;

        protected RegularCameristBase(Map map)
        {
            Map = map;
            // The block list is rebuilt on the first read after any screen change.
            map.Screen.ScreenChanged += (o, e) => m_cameraBlocks = null;
        }

        public Map Map { get; private set; }

        /// <summary>
        /// The grid this camerist films; TeleRule's unless overridden.
        /// </summary>
        public virtual LevelInfo[] GetLevels()
        {
            return TeleRule.Levels;
        }

        /// <summary>
        /// The finest level whose MinMapScale is not above the screen's scale (level 0 below all).
        /// </summary>
        public int Level
        {
            get
            {
                LevelInfo[] levels = GetLevels();
                double mapScale = Map.Screen.MapScale;
                int level = 0;
                while (level + 1 < levels.Length && levels[level + 1].MinMapScale <= mapScale)
                {
                    level++;
                }
                return level;
            }
        }

        /// <summary>
        /// Regular units of the current level per screen pixel, the factor for pixel widths drawn
        /// in block coordinates.
        /// </summary>
        public double CameraZoomRatio
        {
            get { return 1.0 / (GetLevels()[Level].LongUnit * Map.Screen.PixelsPerLongUnit); }
        }

        /// <summary>
        /// The blocks of the current level on screen, sorted.
        /// </summary>
        public BlockId[] CameraBlocks
        {
            get
            {
                if (m_cameraBlocks == null)
                {
                    m_cameraBlocks = GetCameraBlocks(Level);
                }
                return m_cameraBlocks;
            }
        }

        /// <summary>
        /// The blocks of the level that the screen's four corners span, sorted.
        /// </summary>
        public BlockId[] GetCameraBlocks(int level)
        {
            Screen screen = Map.Screen;
            LevelInfo info = GetLevels()[level];
            double minLong = Math.Min(Math.Min(screen.MapLBLong, screen.MapLTLong), Math.Min(screen.MapRBLong, screen.MapRTLong));
            double maxLong = Math.Max(Math.Max(screen.MapLBLong, screen.MapLTLong), Math.Max(screen.MapRBLong, screen.MapRTLong));
            double minLat = Math.Min(Math.Min(screen.MapLBLat, screen.MapLTLat), Math.Min(screen.MapRBLat, screen.MapRTLat));
            double maxLat = Math.Max(Math.Max(screen.MapLBLat, screen.MapLTLat), Math.Max(screen.MapRBLat, screen.MapRTLat));
            BlockId min = LevelHelper.CalculateBlockId(minLong, minLat, info, level);
            BlockId max = LevelHelper.CalculateBlockId(maxLong, maxLat, info, level);
            List<BlockId> blocks = new List<BlockId>();
            for (int y = min.Y; y <= max.Y; y++)
            {
                for (int x = min.X; x <= max.X; x++)
                {
                    blocks.Add(new BlockId((byte)level, x, y));
                }
            }
            return blocks.ToArray();
        }

        /// <summary>
        /// View matrix for block (blockX, blockY) of the current level.
        /// </summary>
        public Matrix GetViewMatrix(int blockX, int blockY)
        {
            int lbLong = 0, lbLat = 0;
            LevelHelper.LocateBlock(blockX, blockY, GetLevels()[Level], ref lbLong, ref lbLat);
            return GetViewMatrix((double)lbLong, (double)lbLat);
        }

        /// <summary>
        /// View matrix for a block of the current level whose lower-left corner is (lbLong, lbLat).
        /// </summary>
        public Matrix GetViewMatrix(double lbLong, double lbLat)
        {
            Screen screen = Map.Screen;
            float scale = (float)(1.0 / CameraZoomRatio);
            return Matrix.CreateScale(scale, scale, 1)
                * Map.GetViewMatrix((float)screen.LongToScreen3DX(lbLong), (float)screen.LatToScreen3DY(lbLat),
                    screen.MapScreenHeight / 2f, screen.PitchAngle, screen.RollAngle);
        }

        public Matrix GetProjectionMatrix()
        {
            return Map.GetProjectionMatrix(Map.Screen.AspectRatio);
        }
    }
}
