using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

/// <summary>
/// Global state for Sig Protect,
/// that is not localized to a single code block. (e.g, call number, correction number)
/// </summary>
internal interface IGlobalDataContextState
{
    /// <summary>
    /// Group returns the group set most recently here.
    /// </summary>
    void SetNewGroupActive(IGlobalContextGroup globalContextGroup);
    IGlobalContextGroup Group { get; }
    IEnumerable<IGlobalContextGroup> GlobalContextGroups { get; }
    /// <summary>
    /// Number generators. Each call advances its counter, so extra calls shift every later number.
    /// </summary>
    uint GetNextLocalCallNumberOf(IGenericInstruction genericInstruction);
    uint GetNextCallNumber();
    uint GetNextCorrectionBlockNumber();
    IInstructionBlock Block { get; }
    /// <summary>
    /// Lets a check find out whether an output has already been written within the current state.
    /// </summary>
    void FlagOutputAsWritten(IInterfaceValue interfaceValue);
    bool OutputIsAlreadyWritten(IInterfaceValue interfaceValue);
    bool IsCover { get; }
    IGlobalContextLocalAccessRecord LocalAccessRecord { get; }

    IAccessRecordUsageTable AccessUsage { get; }

    /// <summary>
    /// True if currently a in a loop end correction block.
    /// </summary>
    bool IsInLoopEndCorrectionBlock { get; }

    /// <summary>
    /// True if currently in a jump correction block.
    /// </summary>
    bool IsInJumpLabelCorrectionBlock { get; }
    long GetMacroIdFor(IMacroInstruction macro);
    /// <summary>
    /// Settable and null outside a call.
    /// </summary>
    IGenericInstruction? CurrentCall { get; set; }
    bool PlainIsFunction { get; }
}
