namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base
{
    /// <summary>
    /// ' Check: ' -> '\tCheck: ', ' Fixed: ' -> '\tFixed: ', ' Fix not possible: ' -> '\tFix not possible: '
    /// </summary>
    /// <remarks>
    /// Used in subclasses of XRefCheckBase only.
    /// The strings are very similar to PLCE!
    /// </remarks>
    internal enum FixKindForMessage
    {
        /// <summary>
        /// The values are 0, 1 and 2. Each one selects the matching tab-prefixed label shown in the
        /// summary above.
        /// </summary>
        Check, Fixed, FixNotPossible,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Automatic = 3,
        Manual = 4,
        None = 5,
    }
}
