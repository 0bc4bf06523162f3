namespace Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics
{
    /// <summary>
    /// The text of an ipi block type, as the block context info names it.
    /// </summary>
    public static class IpiBlockTypeExtensions
    {
        public static string AsString(this IpiBlockType blockType)
        {
            return blockType.ToString();
        }
    }
}
