using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A call (of a block) in a parsed text ladder network.
    /// </summary>
    public interface ICallPart : IPart
    {
        string InstanceName { get; }

        OperandsScope OperandScope { get; }

        IEnumerable<ICallParameterInfo> CallParameterInfos { get; }
    }
}
