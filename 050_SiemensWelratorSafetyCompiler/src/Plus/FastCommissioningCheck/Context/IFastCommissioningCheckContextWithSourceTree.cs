/*
 * Adds the plain tree enumeration to the fast commissioning check context, for tasks that need the
 * source trees.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context
{
    internal interface IFastCommissioningCheckContextWithSourceTree : IFastCommissioningCheckContext
    {
        ITreeEnumeration PlainTrees { get; }
    }
}
