using Siemens.Welrator.Lang.BlockLogic.FLDiagram.Interfaces;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Undef comes first, so an unset gate type reads as Undef.
    /// </summary>
    public enum FGateType
    {
        Undef,
        // The name the protection instruction factory gives the undefined gate type.
        Undefined = Undef,
        DefinedOverIepl,
        Label,
        ClusterPropagation,
        InOutOutputConvert,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BitLogic = 5,
        CListImpl = 6,
        ConvertInOutToOutput = 7,
        FCondition = 8,
        FGT_None = 9,
        IAM = 10,
        INVALID = 11,
        InOut = 12,
        LABEL = Label,
        MARKERONLY = 13,
        None = 14,
        Normal = 15,
        NormalMemory = 16,
        NotDefined = 17,
        SafeMode = 18,
        SpreadPropagation = 19,
        TRC = 20,
        WordLogic = 21,
    }

}
