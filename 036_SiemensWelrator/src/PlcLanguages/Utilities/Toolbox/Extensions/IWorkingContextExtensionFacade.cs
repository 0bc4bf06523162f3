namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// The working context extension facade of the PLC languages (implemented by WorkingContextExtensionFacade).
    /// </summary>
    public interface IWorkingContextExtensionFacade : IWorkingContextDlcFacade, IWorkingContextServiceFacade, IWorkingContextCommandFacade, IWorkingContextDebugFacade
    {
    }
}
