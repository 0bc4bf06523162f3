// Stands in for the host framework's Siemens.Automation.XRef.Data enum UsageKind, as the PLC languages name it: how a
// cross-referenced location uses its object (the PLC languages map their access kinds onto it one to one).
namespace Siemens.Automation.XRef.Data
{
    public enum UsageKind
    {
        NormalRead,
        NormalReadDependent,
        NormalReadIndependent,
        NormalWrite,
        TnlRead,
        TnlWrite,
        DerefRead,
        DerefReadDependent,
        DerefReadIndependent,
        DerefWrite,
        DerefTnlRead,
        DerefTnlWrite,
        NoDiagRead,
        NoDiagReadDependent,
        NoDiagReadIndependent,
        NoDiagWrite,
        NoDiagTnlRead,
        NoDiagTnlWrite,
        VModeNormalRead,
        VModeNormalWrite,
        VModeTnlRead,
        VModeTnlWrite,
        VModeDerefRead,
        VModeDerefWrite,
        VModeDerefTnlRead,
        VModeDerefTnlWrite,
        VModeNoDiagRead,
        VModeNoDiagWrite,
        VModeNoDiagTnlRead,
        VModeNoDiagTnlWrite,
        AddressOf,
        Pointer,
        LoadResolve,
        SizeInBytes,
        TypeOf,
        TypeOfElements,
        Ref,
        // As the cross-reference of the PLC languages names them: a declaration, a structured control tag's type.
        Declaration,
        StructuredControlTag,
        // As the block interface names it: an access to an array data block.
        AccessToArrayDb,
    }
}
