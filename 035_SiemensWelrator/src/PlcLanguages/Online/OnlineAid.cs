namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// Attribute ids of the controller's objects that the online part reads: the PLC content's bytes, in the global
    /// constants of <see cref="OnlineRid.SPL_PLC_CONTENT"/> (as the upload and the content locator read them).
    /// </summary>
    public enum OnlineAid : uint
    {
        SPL_PLC_BYTE_AREA_LOCAL = 4275u,
    }
}
