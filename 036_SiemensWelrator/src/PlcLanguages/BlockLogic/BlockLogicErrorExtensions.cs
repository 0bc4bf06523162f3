namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The text of a block logic error: the block logic's feedback resource of the error's name.
    /// </summary>
    public static class BlockLogicErrorExtensions
    {
        public static string GetString(this BlockLogicError error, params object[] args)
        {
            return BlockLogicResource.GetFeedbackString(error.ToString(), args);
        }
    }
}
