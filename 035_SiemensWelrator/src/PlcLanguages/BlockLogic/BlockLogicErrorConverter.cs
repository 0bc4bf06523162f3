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

        /// <summary>The error's text key; false (and null) for a number that names no block logic error.</summary>
        public static bool TryGetString(BlockLogicError error, out string text)
        {
            if (!System.Enum.IsDefined(typeof(BlockLogicError), error))
            {
                text = null;
                return false;
            }
            text = GetString(error);
            return true;
        }
    }
}
