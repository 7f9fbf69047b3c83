/*
 * Draws outlines over the map. For each block id the view drawer currently holds, it draws a
 * rectangle in the camera's block space, then a green quadrilateral through the four screen
 * corners in geo-coordinate space. LoadContent creates the shared BasicEffect and the fixed vertex
 * data. Draw then switches that effect between a perspective projection and the map's
 * geo-coordinate matrices on every frame. The map, screen and camera are read once from the view
 * drawer at construction.
 */
#region Using directives

using System;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;

#endregion

namespace Elnodor.LBS.View
{
    internal class BlockDrawer : DrawableComponent
    {
        ViewComponent._AbstractDrawer m_viewDrawer = null;
        BasicEffect m_effect = null;
        Screen m_screen = null;
        Map m_map = null;
        RegularCameristBase m_camerist = null;
        /// <summary>
        /// Eight vertices used as four LineList pairs, one pair per rectangle edge.
        /// </summary>
        VertexPositionColor[] m_vertexBlockBorder = new VertexPositionColor[8];
        /// <summary>
        /// The screen outline uses the same four-edge layout; colors are set in LoadContent and
        /// positions on every Draw.
        /// </summary>
        VertexPositionColor[] m_vertexScreenBorder = new VertexPositionColor[8];

        public BlockDrawer(ViewComponent._AbstractDrawer viewDrawer)
        {
            m_viewDrawer = viewDrawer;
            m_screen = m_viewDrawer.m_screen;
            m_map = m_viewDrawer.m_map;
            this.m_camerist = viewDrawer.m_camerist;

            // The handler writes to m_effect, which is created in LoadContent, so LoadContent has
            // to run before the map raises Orientated.
            m_map.Orientated += delegate(object o, EventArgs e) 
            { 
                m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, (float)m_screen.AspectRatio, 1e-06f, 1e+06f);
            };
        }
        public override void Draw(GameTimerEventArgs e)
        {
            GraphicsDevice device = this.GraphicsDevice;
            // Block ids are read fresh each frame, so the outlines follow whatever set the view
            // drawer currently holds.
            BlockId[] blocks = m_viewDrawer.m_currentBlockIdArray;

            LevelInfo p = TeleRule.Levels[m_camerist.Level];

            // The screen outline below leaves the geo-coordinate projection set, so the blocks'
            // perspective projection is set again every frame.
            m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, (float)m_screen.AspectRatio, 1e-06f, 1e+06f);
            for (int i = 0; i < blocks.Length; i++)
            {
                // Each block gets its own view matrix from the camera for its X and Y, so one set
                // of vertices at the origin serves every block.
                m_effect.View = m_camerist.GetViewMatrix(blocks[i].X, blocks[i].Y);
                m_effect.Techniques[0].Passes[0].Apply();
                // Four primitives come from eight LineList vertices: the pairs 0-1, 2-3, 4-5 and
                // 6-7.
                device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, m_vertexBlockBorder, 0, 4);
            }

            m_effect.View = m_map.GetGeoCoordinateViewMatrix(1.0);//设置像素投影的ViewMatrix
            m_effect.Projection = m_map.GetGeoCoordinateProjectionMatrix();//设置像素投影的ProjectionMatrix
            // World is reset to identity so only the geo view and projection place the outline.
            m_effect.World = Matrix.Identity;

            m_effect.Techniques[0].Passes[0].Apply();

            // Latitudes are multiplied by a fixed factor, while longitudes are used as they are.
            float lbLon = (float)(m_screen.MapLBLong);
            float lbLat = (float)(m_screen.MapLBLat * 1.300952202260894);
            float ltLon = (float)(m_screen.MapLTLong);
            float ltLat = (float)(m_screen.MapLTLat * 1.300952202260894);
            float rbLon = (float)(m_screen.MapRBLong);
            float rbLat = (float)(m_screen.MapRBLat * 1.300952202260894);
            float rtLon = (float)(m_screen.MapRTLong);
            float rtLat = (float)(m_screen.MapRTLat * 1.300952202260894);

            // Each corner is written twice, so consecutive LineList pairs close the outline lb-rb,
            // rb-rt, rt-lt, lt-lb.
            m_vertexScreenBorder[0].Position = new Vector3(lbLon, lbLat, 0.0f);
            m_vertexScreenBorder[1].Position = new Vector3(rbLon, rbLat, 0.0f);
            m_vertexScreenBorder[2].Position = new Vector3(rbLon, rbLat, 0.0f);
            m_vertexScreenBorder[3].Position = new Vector3(rtLon, rtLat, 0.0f);
            m_vertexScreenBorder[4].Position = new Vector3(rtLon, rtLat, 0.0f);
            m_vertexScreenBorder[5].Position = new Vector3(ltLon, ltLat, 0.0f);
            m_vertexScreenBorder[6].Position = new Vector3(ltLon, ltLat, 0.0f);
            m_vertexScreenBorder[7].Position = new Vector3(lbLon, lbLat, 0.0f);
            device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, m_vertexScreenBorder, 0, 4);
        }
        public override void LoadContent()
        {
            m_effect = new BasicEffect(this.GraphicsDevice);
            // The camera sits on the z axis at half the viewport height, looking at the origin;
            // Draw replaces this view before anything is drawn.
            m_effect.View = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, this.GraphicsDevice.Viewport.Height / 2), Vector3.Zero, Vector3.Up);
            m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, (float)m_screen.AspectRatio, 1e-06f, 1e+06f);
            m_effect.World = Matrix.Identity;
            m_effect.VertexColorEnabled = true;

            // The block rectangle spans from the origin to blockWidth by blockHeight in block
            // space.
            float blockWidth = 255.0f;
            float blockHeight = 221.16188f;

            // Each edge gets its own color: bottom dark blue, right black, top red, left orange.
            m_vertexBlockBorder[0].Position = new Vector3(0.0f, 0.0f, 0.0f);
            m_vertexBlockBorder[0].Color = Color.DarkBlue;
            m_vertexBlockBorder[1].Position = new Vector3(blockWidth, 0.0f, 0.0f);
            m_vertexBlockBorder[1].Color = Color.DarkBlue;
            m_vertexBlockBorder[2].Position = new Vector3(blockWidth, 0.0f, 0.0f);
            m_vertexBlockBorder[2].Color = Color.Black;
            m_vertexBlockBorder[3].Position = new Vector3(blockWidth, blockHeight, 0.0f);
            m_vertexBlockBorder[3].Color = Color.Black;
            m_vertexBlockBorder[4].Position = new Vector3(blockWidth, blockHeight, 0.0f);
            m_vertexBlockBorder[4].Color = Color.Red;
            m_vertexBlockBorder[5].Position = new Vector3(0.0f, blockHeight, 0.0f);
            m_vertexBlockBorder[5].Color = Color.Red;
            m_vertexBlockBorder[6].Position = new Vector3(0.0f, blockHeight, 0.0f);
            m_vertexBlockBorder[6].Color = Color.Orange;
            m_vertexBlockBorder[7].Position = new Vector3(0.0f, 0.0f, 0.0f);
            m_vertexBlockBorder[7].Color = Color.Orange;
            
            // The screen outline is one color throughout.
            m_vertexScreenBorder[0].Color = Color.Green;
            m_vertexScreenBorder[1].Color = Color.Green;
            m_vertexScreenBorder[2].Color = Color.Green;
            m_vertexScreenBorder[3].Color = Color.Green;
            m_vertexScreenBorder[4].Color = Color.Green;
            m_vertexScreenBorder[5].Color = Color.Green;
            m_vertexScreenBorder[6].Color = Color.Green;
            m_vertexScreenBorder[7].Color = Color.Green;

            base.LoadContent();
        }
    }
}
