/*
 * Emits the code statement for one kind of two-input math gate and records its debug status and
 * RLO. GenBinary checks both input connections and reserves result storage from the operand on the
 * ENO pin's wire. It then converts both inputs where needed and builds the statement through the
 * fragment. Next it applies EN/ENO handling and attaches the result operand to the ENO wire. The
 * steps share one implicit-convert helper, whose resources are freed only after the last step that
 * uses its storage or converted operands.
 */
#region using

using System;

using Siemens.Automation.DomainServices.ObjectFrameGeneratorProvider.Meta;
using Siemens.Automation.DomainServices.TypeProvider.Meta;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Errors.TIA;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Mngt.BinaryMath;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.DotNetCalls.BinOpImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.ObjectFrameClasses;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.PinLevelMapping.DOL.External.ApplyMapping;
using Siemens.Welrator.Lang.FLDiagram.ResourceHandling.BaseClasses;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.NonNativeIdent;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.TIA.Internal.SystemDataTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.Core;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
  internal class ExptGate: UnextensibleBinaryMathGate
  {
    public ExptGate(IFLDFamily family, GateTypeInternal type)
      : base(family, type)
    {
    }

    /// <summary>
    /// partUID is ignored; the attributes come only from the net, as generic templated part
    /// attributes.
    /// </summary>
    public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
    {
      return GetNewGenericTemplatedPartAttributes(net);
    }

    public override IPlusStatement GenBinary(IFLDPartConnection con, IFLDPlusFragment frag, PlusOperator op, IIdent in1, IIdent in2, TypeClass srcTyp1, TypeClass srcTyp2,
      IFLDPartConnection input1Con, IFLDPartConnection input2Con, out IImplicitConvertHelper compilerConvertHelper,
      IConvertibleOperand in1ConvertOperand, IConvertibleOperand in2ConvertOperand)
    {
      // Both input connections must be present because their wires supply the reverse-lookup ids
      // for the operands of the generated statement; con itself is not checked here.
      if (input1Con == null)
      {
        throw new ArgumentNullException("input1Con");
      }
      if (input2Con == null)
      {
        throw new ArgumentNullException("input2Con");
      }
      IFLDPart part = con.Part;
      // The result storage and the destination operand are both tied to this ENO connection, so
      // the part must have an ENO pin with a wire.
      IFLDPartConnection connection = part.AccessHelper.GetConnection(PinNames.ENO);
      compilerConvertHelper = con.GetNewImplicitConvertHelper(frag, srcTyp2);
      IIdent storage;
      compilerConvertHelper.SetUpStorage(part, connection.Wire.PlusGeneratorWireData().Reference.Operand, out storage, BlockLogicError.TEG_RESULT_INFO, true);
      // The first input is converted first, and its statement, if any, decides the flag passed to
      // the second conversion: that flag is true only when plusStatement is null. Both calls
      // replace in1/in2 with the converted idents.
      IPlusStatement plusStatement = compilerConvertHelper.ConvertIfNeeded(input1Con, in1, BlockLogicError.TEG_RESULT_INFO, out in1, true, in1ConvertOperand.AfterConvertCallback, true);
      compilerConvertHelper.ConvertIfNeeded(input2Con, in2, srcTyp1, BlockLogicError.TEG_RESULT_INFO, out in2, plusStatement == null, in2ConvertOperand.AfterConvertCallback, true);
      // Both conversions are finalized before the statement is generated from the converted
      // idents.
      in1ConvertOperand.FinalizeConvertAndAttachRlo();
      in2ConvertOperand.FinalizeConvertAndAttachRlo();
      // The statement uses srcTyp1 as its type, although the convert helper was created with
      // srcTyp2.
      IPlusStatement plusStatement2 = frag.GeneratesWithType(srcTyp1, op, con, storage.ToReference(connection.GetLanguageElementId()), in1.ToReference(input1Con.Wire.GetReverseLookupUId()), in2.ToReference(input2Con.Wire.GetReverseLookupUId()));
      plusStatement2.NoInterrupt = con.Part.GateFacade.NonInteruptable();
      con.CheckEnEno(plusStatement2, frag);
      IConvertibleOperand convertibleOperand = frag.DebugInfo.ReadOutConvertibleOperand(connection.Wire, storage);
      compilerConvertHelper.AfterFunction(connection, convertibleOperand.AfterConvertCallback);
      convertibleOperand.FinalizeConvertAndAttachRlo();
      // Binds the result operand to the ENO wire; it must follow the finalize step above.
      convertibleOperand.DestOperand.Attach(connection.Wire, (UIdMeaning?)null);
      con.Part.GateFacade.ConvertOperandTypes(plusStatement2);
      // Runs only after the statement is built and the result is attached, since both use storage
      // and conversions set up through this helper.
      compilerConvertHelper.FreeUsedNatives();
      bool rloShouldBeCalculated = con.Part.ShouldRloBeCalculated();
      IDebugOperand content = null;
      // When no RLO is needed, content stays null, but SetStatusAndRlo is still called so the
      // part's status is always set.
      if (rloShouldBeCalculated)
      {
        content = frag.PartStatusCalculator.CalculateExpt(srcTyp2, convertibleOperand, in1ConvertOperand, in2ConvertOperand);
      }
      con.Part.SetStatusAndRlo(content, frag);
      return plusStatement2;
    }
  }
}
