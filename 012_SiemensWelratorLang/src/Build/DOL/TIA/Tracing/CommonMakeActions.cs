/*
 * Names of the traced make actions, used as action keys for ActionTracer; Actions lists all six of
 * them.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    internal static class CommonMakeActions
    {
        /// <summary>
        /// The first two carry fixed text, while the rest take their own identifier as value.
        /// </summary>
        internal const string MakeInit = "ICompile.Init";
        internal const string MakeCompile = "ICompile.Compile";
        internal const string PreparationPhase = nameof(PreparationPhase);
        internal const string BodyCompilePhase = nameof(BodyCompilePhase);
        internal const string PostCompilePhase = nameof(PostCompilePhase);
        internal const string MakeSingleItem = nameof(MakeSingleItem);
        internal static string[] Actions = {
            MakeInit, MakeCompile, MakeSingleItem,
            PreparationPhase, BodyCompilePhase, PostCompilePhase
        };
    }
}
