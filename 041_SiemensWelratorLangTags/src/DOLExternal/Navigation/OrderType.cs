namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    /// <summary>
    /// Default is zero, so an omitted order type sorts case-insensitively.
    /// </summary>
    public enum OrderType
    {
        Default = 0, /* => case insensitive*/
        Natural = 1, /* => check for numeric values in string*/
        /// <summary>
        /// Same as Natural, but empty values are placed first.
        /// </summary>
        ConservativeNatural = 2,
        /* => check for numeric values in string and empty values first*/
        Ordinal = 3, /* => case sensitive */
        /// <summary>
        /// By address as the cross references list tags: byte, then bit, then the wider operand first.
        /// </summary>
        Legacy = 4,
    }
}
