namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Turns a block logic error into the text key its message is logged and looked up under (the error's own name).
    /// </summary>
    public static class BlockLogicErrorConverter
    {
        public static string GetString(BlockLogicError error)
        {
            return error.ToString();
        }
    }
}
