namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Enum for describing <see cref="FailsafeBlockTable"/>
    /// </summary>
    public enum FailsafeBlockTableContext
    {
        /// <summary>
        /// Comparison
        /// </summary>
        Compare = 0,
        /// <summary>
        /// F-Compile
        /// </summary>
        Compiler = 1,
        /// <summary>
        /// User View
        /// </summary>
        UI = 2,
        /// <summary>
        /// Report
        /// </summary>
        Printing = 4,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Complete = 5,
        FailsafeLibraryBlocks = 6,
        Online = 7,
        Print = 8,
    }
}
