/*
 * Compiles a gate that converts between DB_ANY and Variant. Compile first finds the wire on the
 * ANY pin and emits a Bit-typed INIT statement that pairs the wire's reference with a zero
 * constant. It then hands off to one of two direction-specific steps, picked by isVariantToDbAny.
 * The gate reports three nodes and gives DbAnyAtInvalidPin as its node error code.
 */
using System;
using Siemens.Welrator.CodeGen.MC7plus.PCodes;
using Siemens.Welrator.CodeGenPlus.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.SemanticModelTreeGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SemanticModelTree.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External.Semantic.SemanticModel;
using Siemens.Welrator.Lang.PLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates
{
    internal class DbAnyVariantGate : EnBoxGate, IFLDDbAnyVariantGate
    {
        private readonly PinID compilepid = (new NumberedPinID(PinNames.In, 1));

        public DbAnyVariantGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            // The base constructor has already received family before this check runs.
            if (family == null)
            {
                throw new ArgumentNullException("family");
            }
        }

        public void Compile(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            // The wire's ident is taken from its plus-generator reference, and its reverse-lookup
            // UId is attached to both references below so that the generated code maps back to
            // this wire.
            IFLDWire any = con.Part.AccessHelper.GetWire(PinNames.ANY);
            IIdent wireValue = any.PlusGeneratorWireData().Reference.Ident;
            int reverseLookupUId = any.GetReverseLookupUId();

            // Creates a Bit constant with value 0, labelled "init", in the net's ident manager.
            IIdent FlagReference = frag.CreateConstantRef(TypeClass.Bit, con.Net.Dependency.IdentManager, 0L, "init");
            // The INIT statement takes the wire reference first and the zero flag second;
            // AddEndLifetime ends the temporary constant's lifetime once the statement is done.
            frag.GeneratesWithType(TypeClass.Bit, PlusOperator.INIT, con, wireValue.ToReference(reverseLookupUId), FlagReference.ToReference(reverseLookupUId)).AddEndLifetime(FlagReference);



            if (isVariantToDbAny())
            {
                CompileVariantToDBAny(con, frag);
            }
            else
            {
                CompileDBAnyToVariant(con, frag);
            }


        }

        private bool isVariantToDbAny()
        {
            return false;
        }

        private void CompileVariantToDBAny(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
        }

        private void CompileDBAnyToVariant(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
        }

        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // The gate counts as three nodes.
            return 3;
        }

        public override int NodeErrorcode()
        {
            // The toolbox error code is returned as its integer value.
            return (int)ToolboxErrorCode.DbAnyAtInvalidPin;
        }
    }
}
