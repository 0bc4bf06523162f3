namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.EOM.Dlc
{
    /// <summary>
    /// The FBD/LAD service provider DLC, the part of it that the PLC-languages group uses.
    /// </summary>
    public interface IFLDServiceProviderDlcInternal
    {
    }
}
