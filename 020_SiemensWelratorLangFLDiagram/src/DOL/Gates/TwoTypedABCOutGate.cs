/*
 * A three-input gate that creates generic templated part attributes, takes its destination type
 * class from the part's hardware destination type, and ties the generated statement's condition to
 * the EN pin. CheckEnEno sets the condition from EN and turns ENO on unless the part disables it.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using FLD = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    internal class TwoTypedABCOutGate : ABCOutGate
    {
        public TwoTypedABCOutGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) { }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }

        /// <summary>
        /// destType (region specific)
        /// </summary>
        /// <param name="part"></param>
        protected override TypeClass GetDestType(IFLDPart part)
        {
            // The part's DestType is a hardware operand type, and HWTypeToBaseType maps it to the
            // base type class used for the destination.
            return HWOperandTypeMapping.HWTypeToBaseType(part.DestType);
        }

        /// <summary>
        /// See JDEF, [SUPPR-36236]
        /// </summary>
        /// <param name="con"></param>
        /// <param name="op"></param>
        /// <param name="st"></param>
        /// <param name="frag"></param>
        protected override void CheckEnEno(IFLDPartConnection con, PlusOperator op, ref IPlusStatement st,
                                                                                    IFLDPlusFragment frag)
        {
            // The statement's condition is taken from whatever drives the EN pin of this
            // connection's part.
            PlusGenerator.PlusGenerator.SetCondFromPin(con, st, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EN, frag);
            // ENO is enabled by default and is switched off only when the part has DisableENO set.
            st.Eno = !con.Part.DisableENO;
        }
    }
}
