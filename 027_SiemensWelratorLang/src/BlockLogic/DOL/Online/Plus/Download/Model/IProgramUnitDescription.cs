namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// The program unit description, as its users call it.
    /// </summary>
    public interface IProgramUnitDescription : IObjectDescription, System.IEquatable<IProgramUnitDescription>
    {
    }
}
