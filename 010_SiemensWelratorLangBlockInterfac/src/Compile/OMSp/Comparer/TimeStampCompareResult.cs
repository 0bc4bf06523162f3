/*
 * Outcome of a timestamp comparison, separating struct-only incompatibility from general
 * incompatibility.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer
{
    internal enum TimeStampCompareResult { Identical, IncompatibleStruct, Incompatible }
}
