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
        All
    }
}
