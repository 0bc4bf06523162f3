/*
 * Serves as the base for conversion pairs that may fail and that emit one statement with an added
 * position operand. Generate runs Trace, builds the position ident, has the subclass create the
 * statement, fills the operand types, ends the position ident's lifetime on that statement, then
 * copies the EN and ENO flags. Subclasses must supply GenerateStatement and may replace
 * GetPosIdent, SetTypes or Trace.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    internal abstract class SXetPair : ConvertiblePair
    {
        public SXetPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType) { }

        public override bool CanFail()
        {
            return true;
        }

        internal virtual void Trace()
        {
        }

        public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Trace();

            // The position ident is created before the statement so the subclass can wire it in as
            // an operand. Its lifetime is closed on the same statement afterwards.
            IIdent posRef = GetPosIdent(helper.IdentManager, srcIdent, dstIdent);

            var st = GenerateStatement(helper, helper.IdentManager, srcIdent, dstIdent, posRef);
            SetTypes(st);

            st.AddEndLifetime(posRef);

            st.Eno = genENO;
            st.Cond = genEN;

            return st;
        }

        protected virtual void SetTypes(IPlusStatement st)
        {
            // Slot 0 takes the destination type and slot 1 the source type. Slot 2 takes the type
            // derived from the statement's position operand.
            st.Types[0] = this.DestType;
            st.Types[1] = this.SrcType;
            st.Types[2] = st.Types[2] = ConvertiblePair.GetTypeForOperandIndex(st, 2); //Pos value
        }

        protected abstract IPlusStatement GenerateStatement(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, IIdent posOperand);

        protected virtual IIdent GetPosIdent(IIdentManager identManager, IIdent srcIdent, IIdent dstIdent)
        {
            // By default the position is the INT constant 1.
            return PlusFragment.CreateConstantRef(TypeClass.INT, identManager, 1L, "Position");
        }
    }
}
