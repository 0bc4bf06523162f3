namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Io Ar Startup Mode attribute.</summary>
    public enum PnIoArStartupMode
    {
        ADVANCED = 0,
        AdvancedConnection = 1,
        connection_oriented = 2,
        enhanced_startup_mode = 3,
        Advanced = 4,
        Legacy = 5
    }
}
