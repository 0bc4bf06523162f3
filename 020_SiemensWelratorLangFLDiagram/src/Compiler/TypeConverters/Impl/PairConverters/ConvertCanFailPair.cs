/*
 * Marks a plain convert pair as one whose conversion may fail, so the ENO handling in
 * ConvertiblePair passes on the requested ENO flag instead of forcing it to false. Construction
 * also writes a trace line when either type is unordered.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using System.Diagnostics;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    internal class ConvertCanFailPair : ConvertPair
    {
        public ConvertCanFailPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
            : base(dependency, srcType, destType)
            {
            if (IdentInfo.IsUnorderedType(srcType) || IdentInfo.IsUnorderedType(destType))
            {
              // The two type names are joined with no separator.
              Trace.WriteLine("ToDo: found convert with "+ srcType.ToString()+ destType.ToString());
            }
        }

        public override bool CanFail()
        {
            return true;
        }
    }
}
