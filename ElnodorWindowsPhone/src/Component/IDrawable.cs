// The pages import Microsoft.Xna.Framework beside this namespace; XNA's own IDrawable is not the
// one they mean.
global using IDrawable = Elnodor.WindowsPhone.Component.IDrawable;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A component that draws through a drawer linked into a page's draw chain
    /// (see ComponentLinker).
    /// </summary>
    public interface IDrawable
    {
        AbstractDrawer GetDrawer();
    }
}
