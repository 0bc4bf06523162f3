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
        InOutOutputConvert
    }

}
