/*
 * Specializes a three-input gate base so that the third input is typed as WSTRING and is never
 * converted. The statement is built from the operand on that input's wire, and the statement's
 * second type slot is set from that operand's own type.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Helper.LogicResult;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.StringGates
{
    internal class StrInsertGate : ABCOutGate
    {
        public StrInsertGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// The third input's expected type is fixed, whatever the part's configuration.
        /// </summary>
        protected override TypeClass CType(IFLDPart part)
        {
            return TypeClass.WSTRING;
        }

        /// <summary>
        /// Returns null without touching cIdent, so no conversion statement is produced for the
        /// third input.
        /// </summary>
        protected override IPlusStatement ConvertCIfNeeded(IFLDPartConnection con, TypeClass cTyp, ref IIdent cIdent, bool reuseTempSlots, IImplicitConvertHelper cvtr, AfterConvertCallback afterConvertCallback)
        {
            return null;
        }

        protected override IPlusStatement GenABCStatement(IFLDPartConnection cCon, IFLDPlusFragment frag, TypeClass dTyp, TypeClass sTyp, PlusOperator op, IReference aIdent, IReference bIdent, IReference cIdent, IReference outIdent, TypeClass fixedType)
        {
            // Takes the operand from the third wire's generator data rather than from cIdent, so
            // the unconverted wire operand feeds the statement.
            IOperand l = cCon.Wire.PlusGeneratorWireData().Reference.Operand;

            IPlusStatement stc = frag.GeneratesWithType(sTyp, op, cCon, outIdent, aIdent, bIdent, l);
            // Overwrites the second type entry with the signed type derived from that operand's
            // type class, so the statement carries the wire's actual type.
            stc.Types[1] = frag.IdentInfo.SignedTypeFromType(l.Type.TypeClass);
            return stc;
        }
    }
}
