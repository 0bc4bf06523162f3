using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

/// <summary>
/// This class is used during sig protect to collect which sub records are used by the sig protect algorthim.
/// This can later be used by compile interface generation, to set the partial access flag correctly, when the sub records
/// are not used in a coder method.
/// The tracked states in this class are no valid state of the GlobalDataContextState and are not valid ar runtime.
/// Every time this interface is requested, the program must be in a valid state!
/// </summary>
internal interface IAccessRecordUsageTable
{
    /// <summary>
    /// Records touched here are tracked only during signature protection. They are not a valid
    /// global context state and must not be used at runtime.
    /// </summary>
    IGlobalContextLocalAccessSubRecord GetPropagationRecord(IInstructionBlock codeBlock);
    IGlobalContextLocalAccessSubRecord GetRecord(IInterfaceValue interfaceValue, GlobalContextNodeType nodeType);
    /// <summary>
    /// Drops the tracked usage. Call it before the program is left in a valid state.
    /// </summary>
    void Invalidate();
}
