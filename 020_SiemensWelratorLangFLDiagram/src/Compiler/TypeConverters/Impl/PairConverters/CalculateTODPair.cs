/*
 * Wraps an existing TOD pair for calculation. It copies that pair's source and destination types
 * and its ConstFor24Hours value, and it forces the comparison operator used by the base TODPair to
 * the not-equal real compare.
 */
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Int.Ref.Annotation;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;


namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    /// <summary>
    /// Converion from TOD to DWord
    /// </summary>
    class CalculateTODPair : TODPair, ICalculateTODPair
    {
        public CalculateTODPair(IConvertiblePairDependency dependency, ITODPair pair)
            : base(dependency, pair.SrcType, pair.DestType, 0)
        {
            ConstFor24Hours = pair.ConstFor24Hours;
        }

        /// <summary>
        /// Ignores the incoming operator, so every call yields CMP_R4_NE.
        /// </summary>
        protected override PlusOperator AdjustCompare(PlusOperator op)
        {
            op = PlusOperator.CMP_R4_NE;
            return op;
        }
    }
}
