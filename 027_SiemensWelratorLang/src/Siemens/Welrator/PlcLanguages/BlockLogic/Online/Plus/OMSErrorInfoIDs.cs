namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /// <summary>
    /// The error information ids of the controller's object model the OMS+ factory reports. The values are the stand-in
    /// controller's (no file gives the device's): each a number no error code of the stand-in holds.
    /// </summary>
    internal enum OMSErrorInfoIDs : long
    {
        /// <summary>The block headers could not be read as the factory requested them.</summary>
        OMSErrorUniqueConfirmFault = -152L,
    }
}
