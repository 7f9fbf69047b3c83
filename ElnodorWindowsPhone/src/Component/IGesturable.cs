namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A component that takes gestures through a controller linked into a page's gesture chain
    /// (see ComponentLinker).
    /// </summary>
    public interface IGesturable
    {
        AbstractGesture GetGesturController();
    }
}
