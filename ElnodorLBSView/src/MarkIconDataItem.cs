/*
 * Plain holder for one icon mark's position, byte scale and ushort key.
 */
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.View
{
    public class MarkIconDataItem
    {
        public Vector2 IconPosition { get; set; }

        public byte IconScale { get; set; }

        public ushort IconKey { get; set; }
    }
}
