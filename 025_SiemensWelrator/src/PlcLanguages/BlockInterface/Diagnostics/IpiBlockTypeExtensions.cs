namespace Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics
{
    /// <summary>
    /// The text of an ipi block type, as the ipi files hold it and their readers compare it (the member's name).
    /// </summary>
    public static class IpiBlockTypeExtensions
    {
        public static string AsString(this IpiBlockType blockType)
        {
            return blockType.ToString();
        }
    }
}
