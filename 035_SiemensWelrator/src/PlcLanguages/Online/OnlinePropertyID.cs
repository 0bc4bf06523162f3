namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// Attribute ids of the controller's objects that the download compares: a configured type's identity, the
    /// attribute the download reads first of each online configured type (529).
    /// </summary>
    public enum OnlinePropertyID : uint
    {
        CfTypeIDE = 529u,
    }
}
