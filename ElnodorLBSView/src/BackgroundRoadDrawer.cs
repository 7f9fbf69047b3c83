/*
 * Draws background road layers. At one specific display scale the data is extended once and handed
 * to the inherited wide-road path; at any other scale its points are drawn as thin line segments
 * in the border color.
 */
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    public class BackgroundRoadDrawer : ExtendedRoadDrawer
    {
        const int SPECIAL_DES_SCALE = 500;

        public BackgroundRoadDrawer(Map map, RegularCameristBase camerist, TeleLayerType layerType)
            : base(map, camerist, layerType)
        {
        }

        public override void Draw(ViewLayerDataBase layerData)
        {
            GraphicsDevice device = GraphicsDevice;
            // Any layer data that is not BackgroundRoadData is skipped without drawing.
            BackgroundRoadData backgroundData = layerData as BackgroundRoadData;
            if (backgroundData == null)
            {
                return;
            }

            if (SPECIAL_DES_SCALE == LayerDrawerBase.DesScale)
            {
                // The Extended flag guards the call, so Extend runs at most once per data object
                // no matter how many frames are drawn.
                if (!backgroundData.Extended)
                {
                    backgroundData.Extend();
                }
                base.Draw(layerData);
            }
            else
            {
                ColorSchemes.LineSchemeItem scheme = RoadSchemes[LayerDrawerBase.DesScale];
                m_effect.View = layerData.Host.ViewMatrix;
                // Unlike the thin-line path of the base class, which uses LineColor, these
                // segments take the scheme's BorderColor.
                m_effect.DiffuseColor = scheme.BorderColor.ToVector3();

                 m_effect.Techniques[0].Passes[0].Apply();

                if (backgroundData.Points.Length > 0)
                {
                    // DrawIndex holds pairs of vertex indices, so its length over two is the
                    // segment count, e.g. 10 indices give 5 lines.
                    device.DrawUserIndexedPrimitives(
                       PrimitiveType.LineList, backgroundData.Points, 0,
                       backgroundData.Points.Length, backgroundData.DrawIndex, 0,
                       backgroundData.DrawIndex.Length / 2);
                }
            }
        }
    }
}
