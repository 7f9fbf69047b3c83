namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// A component whose bubbles a BubbleComponent shows and hit-tests.
    /// </summary>
    public interface IBubblable
    {
        AbstractBubbleSelector GetBubblator();
    }
}
