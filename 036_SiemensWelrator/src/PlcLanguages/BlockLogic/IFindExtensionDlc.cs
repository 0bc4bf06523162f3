namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The find extension dlc of the PLC languages (named by FindExtension, MemberBrowsableProvider, PlcBlockFinderDlc).
    /// </summary>
    public interface IFindExtensionDlc
    {
    }
}
