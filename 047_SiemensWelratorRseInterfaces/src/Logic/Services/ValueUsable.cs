namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// NotFree is 0, so an unset value reads as in use.
    /// </summary>
    public enum ValueUsable
    {
        /// <summary>
        /// Value is already in use.
        /// </summary>
        NotFree = 0,

        /// <summary>
        /// Value not in use yet and everything is fine.
        /// </summary>
        Free,

        /// <summary>
        /// Value is already in use but it can be used yet.
        /// </summary>
        Usable,

        /// <summary>
        /// Value is already in use by actual selected FB or Variable object.
        /// It cannot be changed but no other block is using it.
        /// This value will become Free, if actual selected FB or Variable object will get a new value.
        /// </summary>
        Owner,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        CreateNew = 4,
        NotUsable = 5,
        Reusable = 6,
    }
}
