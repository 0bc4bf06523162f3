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
        Printing = 4
    }
}
