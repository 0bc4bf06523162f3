/*
 * Serves as the base for plain conversions that become one generated statement. The constructor
 * picks the operator from the two types. Generate then emits that operator from the source ident
 * to the destination ident and stamps the statement with the destination type, the source type and
 * the EN and ENO flags. Generate may rewrite SrcType and DestType through their setters, so the
 * new types stay on the pair for any later call.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using System;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    /// <summary>
    /// Pure (GR6) Convert Pair
    /// </summary>
    internal abstract class ConvertPair : ConvertiblePair
    {
        public ConvertPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
           : base(dependency, srcType, destType)
        {
            // set default value
            m_Operator = PlusOperator._CONVERT;

            // A real source with a non-real destination, such as Real to Int, needs the
            // real-to-integer convert. Every other pair, including Int to Real, keeps _CONVERT.
            if (DOL.PlusGenerator.PlusGenerator.IsAnyReal(SrcType) && !DOL.PlusGenerator.PlusGenerator.IsAnyReal(DestType))
            {
                // convert real to int/Word/...
                m_Operator = PlusOperator.CONVERT_R4_I;
            }
        }

        public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }
            TraceConvertPair(this.CanFail() ? "ConvertCanFailPair" : "ConvertCannotFailPair");			// Debugging output
            // This is true in every case except real to non-real, which is the case the
            // constructor gave CONVERT_R4_I.
            if (DOL.PlusGenerator.PlusGenerator.IsAnyReal(SrcType) == false || DOL.PlusGenerator.PlusGenerator.IsAnyReal(DestType))
            {
                if (PlusOperator.ASSIGN != m_Operator)
                {
                    var identInfo = helper.IdentInfo;
                    // Unordered types are replaced by their unsigned counterparts before the
                    // statement is built.
                    if (identInfo.IsUnorderedType(this.SrcType))
                    {
                        SrcType = identInfo.UnsignedTypeFromType(SrcType);
                    }
                    if (identInfo.IsUnorderedType(this.DestType))
                    {
                        DestType = identInfo.UnsignedTypeFromType(DestType);
                    }
                }
            }
            IPlusStatement st = helper.Generates(m_Operator, dstIdent, srcIdent);
            st.Types[0] = this.DestType;
            // An ASSIGN statement gets only the destination type and no ENO, while Cond below is
            // set in both cases.
            if (PlusOperator.ASSIGN != m_Operator)
            {
                st.Types[1] = this.SrcType;
                st.Eno = genENO;
            }
            st.Cond = genEN;
            return st;
        }
    }
}
