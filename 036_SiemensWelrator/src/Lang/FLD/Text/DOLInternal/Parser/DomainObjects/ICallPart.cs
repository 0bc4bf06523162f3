using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A call (of a block) in a parsed text network.
    /// </summary>
    public interface ICallPart : IPart
    {
        string InstanceName { get; }

        OperandsScope OperandScope { get; }

        /// <summary>The index of a multi-instance array element ("#i", "3"); null for none.</summary>
        string ArrayIndex { get; }

        IEnumerable<ICallParameterInfo> CallParameterInfos { get; }
    }
}
