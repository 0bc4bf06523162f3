using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The text fld network, as its users call it.
    /// </summary>
    public interface ITextFldNetwork
    {
        IEnumerable<INetworkElement> NetworkElements { get; }

        IEnumerable<IWire> Wires { get; }
    }
}
