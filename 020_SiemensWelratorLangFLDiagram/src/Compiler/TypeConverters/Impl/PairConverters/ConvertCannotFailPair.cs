/*
 * Marks a plain convert pair as one whose conversion never fails, so ConvertiblePair.HandleENO
 * sets ENO to false. Construction writes a trace line when the source or destination type is
 * unordered and changes neither type.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using System.Diagnostics;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    internal class ConvertCannotFailPair : ConvertPair
    {
        public ConvertCannotFailPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
            : base(dependency, srcType, destType)
        {
            if (IdentInfo.IsUnorderedType(srcType) || IdentInfo.IsUnorderedType(destType))
            {
                Trace.WriteLine("ToDO: found convert with " + srcType.ToString() + destType.ToString());
            }
        }
        /// <summary>
        /// This is the same value as the ConvertiblePair default, stated explicitly.
        /// </summary>
        public override bool CanFail()
        {
            return false;
        }
    }
}
