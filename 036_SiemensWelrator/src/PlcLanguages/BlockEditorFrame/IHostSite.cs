namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The host site of the PLC languages (implemented by HostSiteWrapper).
    /// </summary>
    public interface IHostSite
    {
    }
}
