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
        All
    }
}
