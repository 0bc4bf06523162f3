namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Available OB configuration types.
    /// </summary>
    public enum OBConfigurationType : int
    {
        /// <summary>
        /// Values are 0, 1 and 2; All is its own value and not a combination of the other two.
        /// </summary>
        StartUpAndCyclicOBs = 0 ,
        ErrorOBs,
        All,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Error = 3,
        Normal = 4,
    }
}
