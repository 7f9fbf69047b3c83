/*
 * Checks the map's coordinate conversions. Screen pixels map to geo coordinates and back on a
 * turned map. A flat map's scale sets how far a point east of the centre is drawn. A block's view
 * and projection matrices must put a position at the same pixel as the screen's geo conversion.
 */
using System;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace ValdeVex.Tests
{
    public class MapCoreTests
    {
        /// <summary>
        /// Both tests use this map with nonzero angles, so the conversions are checked off the flat
        /// case.
        /// </summary>
        private static Map TurnedMap()
        {
            Map map = new Map(new Screen());
            map.InitializeView(116.4 * 9216000, 39.9 * 9216000, 1500);
            map.SetMapAngle(0.6f, 0.3f);
            return map;
        }

        [Fact]
        public void ScreenAndGeoConversionsRoundTrip()
        {
            Screen screen = TurnedMap().Screen;
            // The two opposite corners, an inner point and the middle of the 480 by 800 screen.
            foreach (Vector2 pixel in new[] { new Vector2(0, 0), new Vector2(480, 800), new Vector2(100, 650), new Vector2(240, 400) })
            {
                double longitude, latitude;
                float x, y;
                screen.ConvertScreen2DToGeoCoordinate(pixel.X, pixel.Y, out longitude, out latitude);
                screen.ConvertGeoCoordinateToScreen2DXY(longitude, latitude, out x, out y);
                // Equal to two decimal places.
                Assert.Equal(pixel.X, x, 2);
                Assert.Equal(pixel.Y, y, 2);
            }
            // The centre is drawn mid-screen and a distance east of it, at roll 0, as many pixels
            // to the right as MapScale metres per 100 pixels give.
            Screen flat = new Map(new Screen()).Screen;
            float cx, cy, ex, ey;
            flat.ConvertGeoCoordinateToScreen2DXY(flat.MapCenterLong, flat.MapCenterLat, out cx, out cy);
            // A longitude offset of MapScale divided by METERS_PER_LONG_UNIT.
            flat.ConvertGeoCoordinateToScreen2DXY(flat.MapCenterLong + flat.MapScale / Screen.METERS_PER_LONG_UNIT, flat.MapCenterLat, out ex, out ey);
            Assert.Equal(new Vector2(240, 400), new Vector2(cx, cy));
            // 240 plus 100 pixels gives 340.
            Assert.Equal(340, ex, 2);
        }

        [Fact]
        public void BlockViewMatricesDrawRegularCoordinatesWhereTheScreenShowsThem()
        {
            Map map = TurnedMap();
            TeleViewCamerist camerist = new TeleViewCamerist(map);
            LevelInfo info = TeleRule.Levels[camerist.Level];
            // A block from the middle of the camera's list, so it is on screen.
            BlockId block = camerist.CameraBlocks[camerist.CameraBlocks.Length / 2];
            // XNA multiplies row vectors, so view times projection applies the view first.
            Matrix viewProjection = camerist.GetViewMatrix(block.X, block.Y) * camerist.GetProjectionMatrix();
            Viewport viewport = new Viewport(0, 0, 480, 800);
            // Regular position (200, 50) is drawn at y 50 * 0.8673014681739293 in block coordinates.
            Vector3 drawn = viewport.Project(new Vector3(200, 50 * 0.8673014681739293f, 0), viewProjection, Matrix.Identity, Matrix.Identity);
            int longitude = 0, latitude = 0;
            // The block's regular position (200, 50) as a geo coordinate, given through the
            // callback.
            LevelHelper.LocateUnitPos(block.X, block.Y, info, 200, 50, (lon, lat) => { longitude = lon; latitude = lat; });
            float x = 0, y = 0;
            map.Screen.ConvertGeoCoordinateToScreen2DXY(longitude, latitude, ref x, ref y);
            // Precision 0, so the two paths only need to agree to a whole pixel.
            Assert.Equal(x, drawn.X, 0);
            Assert.Equal(y, drawn.Y, 0);
            // The geo point maps back into the block it came from.
            Assert.Equal(block, LevelHelper.CalculateBlockId(longitude, latitude, info, camerist.Level));
        }
    }
}
