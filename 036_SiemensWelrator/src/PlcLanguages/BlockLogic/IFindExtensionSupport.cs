namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The find extension support of the PLC languages (named by FindExtension, MemberBrowsableProvider, PlcBlockFinderDlc).
    /// </summary>
    public interface IFindExtensionSupport
    {
    }
}
