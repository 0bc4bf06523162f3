namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The client data an FBD/LAD part keeps for the checks and the code generator.
    /// </summary>
    public interface IFLDPartClientData
    {
    }
}
