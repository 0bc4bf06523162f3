/*
 * Classifies a member comparison as unchanged, a supported change or an unsupported change.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
    internal enum EvaluationResult { NoChange, SupportedChange, UnsupportedChange }
}
