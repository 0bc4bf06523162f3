using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A wire of a parsed text network.
    /// </summary>
    public interface IWire : INetworkElement
    {
        IEnumerable<IConnection> Connections { get; }
    }
}
