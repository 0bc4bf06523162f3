using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    /// <summary>
    /// The ids of the messages the LAD/FBD unit compiler logs (to the block logic's feedback service): the names of
    /// their block logic errors.
    /// </summary>
    internal static class FLDLanguageMessages
    {
        public const string BL_COMPILE = nameof(BlockLogicError.BL_COMPILE);
        public const string BL_COMPILE_FAILED = nameof(BlockLogicError.BL_COMPILE_FAILED);
        public const string BL_COMPILE_INCONSISTENT_XREF = nameof(BlockLogicError.BL_COMPILE_INCONSISTENT_XREF);
        public const string BL_RESOURCE_INSUFFICIENCY = nameof(BlockLogicError.BL_RESOURCE_INSUFFICIENCY);
        public const string BL_CHECK_1051 = nameof(BlockLogicError.BL_CHECK_1051);
    }
}
