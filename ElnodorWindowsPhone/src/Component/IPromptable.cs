namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A component that shows its prompts in a PromptComponent.
    /// </summary>
    public interface IPromptable
    {
        /// <summary>
        /// A prompter for the PromptComponent to draw and hit-test.
        /// </summary>
        AbstractPrompter GetAbstractPrompter();
    }
}
