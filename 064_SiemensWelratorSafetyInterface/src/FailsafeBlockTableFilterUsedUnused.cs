namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// State for filtering blocks in <see cref="FailsafeBlockTable"/>
    /// </summary>
    public enum FailsafeBlockTableFilterUsedUnused
    {
        /// <summary>
        /// No filtering
        /// </summary>
        All,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Exclude = 1,
        Show = 2,
        Used = 3,
    }
}
