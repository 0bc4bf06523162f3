using Siemens.Welrator.Lang.BlockLogic.FLDiagram.Interfaces;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Undef comes first, so an unset gate type reads as Undef.
    /// </summary>
    public enum FGateType
    {
        Undef,
        DefinedOverIepl,
        Label,
        ClusterPropagation,
        InOutOutputConvert
    }

}
