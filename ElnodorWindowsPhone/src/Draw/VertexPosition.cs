global using VertexPosition = Elnodor.WindowsPhone.Draw.VertexPosition;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Draw
{
    /// <summary>
    /// A vertex of position only, for untextured lines and triangles coloured by the effect.
    /// MonoGame has a type of the same name; the global alias above keeps the files that import
    /// both namespaces on this one.
    /// </summary>
    public struct VertexPosition : IVertexType
    {
        public Vector3 Position;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0));

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }
}
