namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    /// <summary>
    /// How an address is compared with a tag: an exact range only, or any tag whose range fully
    /// covers it.
    /// </summary>
    internal enum MatchingMode
    {
        None = 0,
        ExactMatch = 1,
        ContainsWholeRange = 2
    }

    internal enum WelratorAddressRange
    {
        None = 0,
        Input = 1,
        Output = 2,
        Marker = 3,
        Timer = 4,
        Counter = 5,
        /// <summary>
        /// Value 6 is not used, so numbers must not be renumbered to close the gap.
        /// </summary>
        PeripheralInput = 7,
        PeripheralOutput = 8,
        // The range the tag notification names for drive tags (no other copy gives its number: a value after the highest).
        Drive = 9
    }
}
