using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The network element, as its users call it.
    /// </summary>
    public interface INetworkElement
    {
        /// <summary>Hands the element to the visitor method of its kind, with its UId.</summary>
        void Accept(INetworkElementVisitor visitor, int uId);
    }
}
