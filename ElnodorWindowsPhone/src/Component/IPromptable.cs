namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A component that shows its prompts in a PromptComponent.
    /// </summary>
    public interface IPromptable
    {
    }
}
