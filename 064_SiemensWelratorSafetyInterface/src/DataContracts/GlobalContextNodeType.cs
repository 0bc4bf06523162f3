namespace Siemens.Welrator.Safety.Interface.DataContracts;

public enum GlobalContextNodeType
{
    /// <summary>
    /// Implicit values.
    /// </summary>
    Read,
    Write,
    Ref,
    /// <summary>
    /// The node kinds the coded compiler's global-data trees name (implicit values).
    /// </summary>
    DataElementsAccess,
    DisplayElementsAccess,
    GLOBAL_CONTEXT_CUT,
    GLOBAL_CONTEXT_INPUT,
    GLOBAL_CONTEXT_REF,
    Parameter,
    PlainElementsAccess,
    ReadGlobal,
    SCE,
    SecondaryMember,
}
