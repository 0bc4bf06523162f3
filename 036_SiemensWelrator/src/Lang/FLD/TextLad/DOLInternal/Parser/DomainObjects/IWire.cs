using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A wire of a parsed text ladder network.
    /// </summary>
    public interface IWire
    {
        IEnumerable<IConnection> Connections { get; }
    }
}
