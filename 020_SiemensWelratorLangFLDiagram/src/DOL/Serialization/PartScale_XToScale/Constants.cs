/*
 * Provides two gate-name strings: Scale, which is the e_Scale enum name with its "e_" prefix cut
 * off, and the literal Scale_X.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale
{
    internal static class Constants
    {
        #region public Constants
        static public string Scale { get; } = GateType.e_Scale.ToString().Substring("e_".Length);
        static public string Scale_X { get; } = @"Scale_X";
        #endregion
    }
}
