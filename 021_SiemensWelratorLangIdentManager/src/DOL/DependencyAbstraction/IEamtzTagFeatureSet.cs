/*
 * Declares queries for which operand ranges and widths a tag feature set supports, and whether it
 * supports access modifiers.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction
{
    internal interface IEamtzTagFeatureSet
    {
        bool SupportsRange(OperandRange range);

        bool SupportsWidth(OperandWidth width);

        bool SupportsAccessModifiers { get; }
    }
}
