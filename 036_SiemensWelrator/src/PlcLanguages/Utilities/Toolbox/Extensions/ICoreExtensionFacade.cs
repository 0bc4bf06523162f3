namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// The single entry point of the PLC languages towards the object frame: all the facades of
    /// CoreExtensionFacade in one.
    /// </summary>
    public interface ICoreExtensionFacade : ICoreExtensionInfoFacade, ICoreExtensionBusinessLogicFacade, ICoreExtensionDlcFacade,
        ICoreExtensionServiceFacade, ICoreExtensionCoreAttributeFacade, ICoreExtensionCoreRelationFacade,
        ICoreExtensionPropertyAdapterFacade, ICoreExtensionNotificationFacade
    {
    }
}
