namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser
{
    /// <summary>
    /// The network element visitor, as its users call it.
    /// </summary>
    public interface INetworkElementVisitor
    {
    }
}
