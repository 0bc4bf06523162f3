namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    /// <summary>
    /// Ids of the controller's objects the online block access reads. The values are the stand-in controller's (no file
    /// gives the device's): the number of the system library's global constants (below the global constants class 4273)
    /// is one that neither the download time constants (1) nor the PLC content (65535) nor any other id of the stand-in
    /// and the loader holds.
    /// </summary>
    internal static class RID
    {
        internal const uint IECPL_SYSTEM_LIBRARY_PSEUDO_MODULE_GLOBAL = 9122u;
    }
}
