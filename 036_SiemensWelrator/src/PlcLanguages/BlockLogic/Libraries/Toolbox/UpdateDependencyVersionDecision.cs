namespace Siemens.Welrator.PlcLanguages.BlockLogic.Libraries.Toolbox
{
    /// <summary>
    /// The update dependency version decision values of the PLC languages, as ByCopyIECPLVersionLogicObject name them.
    /// </summary>
    public enum UpdateDependencyVersionDecision
    {
        ProceedIfCompatible,
        ProceedIfIncompatibleAndClockResetRequired
    }
}
