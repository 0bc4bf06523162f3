/*
 * Builds a cross-reference location for a graphic-editor element described by a pin-type check
 * result. An ident manager looks up the gate-box ident and the operand ident by RefId.
 * GetNewXRefLocation walks an ordered chain of cases: network-label owner, type pin on a joker
 * gate, value pins read relative to the caller, other type pins, and finally everything else
 * treated as a reference in a short wire. When the chosen helper yields null, a Deprecated_Unknown
 * location for the actual UId is returned.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.CodeGenPlus;
using Siemens.Welrator.Lang.FLDiagram.DOL.Parameter.FieldDefinition;
using Siemens.Welrator.Lang.CodeCommon.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected
{
  internal class FLGXRefLocationCreator : XRefLocationCreatorBase
  {
    /// <summary>
    /// The base receives everything except the ident manager, which is kept here and must not be
    /// null.
    /// </summary>
    public FLGXRefLocationCreator(IIdentInfo identInfo, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, int compileUnitRefId, ICompileUnit compileUnit, Func<IInstruction, IBlockInterfaceInfo, Siemens.Welrator.PlcLanguages.BlockLogic.IIdentXRefLocationUpdateForSymbolPathRequested> identXRefLocationUpdateForSymbolPathRequestedFactory)
      : base(identInfo, compileUnitRefId, compileUnit, identXRefLocationUpdateForSymbolPathRequestedFactory)
    {
      IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
    }

    private IIdentManager IdentManager { get; }

    /// <summary>
    /// When overrideOperandIdent is given, it replaces the ident manager's lookup of the operand in
    /// the value branch and the final branch, and it is checked before the gate box in the type-pin
    /// branch.
    /// </summary>
    public CrossRefLocation GetNewXRefLocation(IPossiblePinTypesResultForFLGXRefCreator input, IIdent overrideOperandIdent = null)
    {
      if (input == null) throw new ArgumentNullException("input");
      CrossRefLocation? crossRefLocation = null;

      // An owner that is not a dynamic box is looked up with RefId 0.
      var gateBoxIdentInstance = IdentManager.Get((input.Owner as IFLGDynamicBox)?.RefId ?? 0);
      // A network-label owner takes precedence over any pin checks.
      if (input.Owner.BaseTypeId == BaseType.GenericNetworkLabelControl)
      {
        crossRefLocation = TryGetNewLocationForNetworkLabel(input.ActualUid);
      }
      else if (input.Gate != null && input.Gate.Type == GateTypeInternal.Joker && input.CheckPin.Operand.Pin.Specifier == PinSpecifiers.Type)
      {
        crossRefLocation = TryGetNewLocationForCREFTypeOperand(input.ActualUid);
      }
      else if (input.CheckPin.Operand.Pin.Specifier == PinSpecifiers.Value && // prefer to write references (read access in general) relative to the calling location (e.g. overlapping macro concept)
        (input.Pin == null || input.Pin.UId.CompareTo(PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.LeftPowerLine)) == 0
        || input.Gate.Type == GateTypeInternal.CallBox
        || input.Gate.Family.Type == FamilyType.IecCounter || input.Gate.Family.Type == FamilyType.IecTimer
        ))
      {
        // This branch covers value pins with no pin, the left power-line pin, a call-box gate, or
        // an IEC counter or timer gate. For example, a value pin on a timer lands here.
        IIdent operandInstance = overrideOperandIdent ?? IdentManager.Get(input.CheckPin.Operand.RefId);
        // Without a gate-box ident the access is recorded as an instance read via a parameter;
        // otherwise it is resolved as an instance of the box's instruction or block interface.
        if (gateBoxIdentInstance == null)
          crossRefLocation = GetNewIIdentXRefLocation(input.ActualUid, CrossRefAccessKind.InstanceReadAccessViaParameter, 0, false);
        else
          crossRefLocation = TryGetXRefLocationForInstance(operandInstance, input.ActualUid, gateBoxIdentInstance as IInstruction, gateBoxIdentInstance as IBlockInterfaceInfo);
      }
      else if (input.CheckPin.Operand.Pin.Specifier == PinSpecifiers.Type)
      {
        // A type pin needs either a box ident or an override. The override's kind is tested before
        // the box's, each in the order type operand, instruction, block interface. For example, an
        // IInstruction override with an IBlockInterfaceInfo box yields an LREF location for
        // ActualUid.
        if (gateBoxIdentInstance != null || overrideOperandIdent != null)
        {
          if (overrideOperandIdent is ITypeOperand)
          {
            crossRefLocation = TryGetNewLocationForCREFTypeOperand(input.CheckPin.Operand.UId);
          }
          else if (overrideOperandIdent is IInstruction)
          {
            crossRefLocation = TryGetNewLocationForLREF(input.ActualUid);
          }
          else if (overrideOperandIdent is IBlockInterfaceInfo)
          {
            // Block-interface locations use the owning gate's UId, type-operand locations use the
            // operand's UId, and LREF locations use ActualUid.
            crossRefLocation = TryGetNewLocationForCREFBlockInterface(input.CheckPin.Operand.OwningGate.UId);
          }
          else if (gateBoxIdentInstance is ITypeOperand)
          {
            crossRefLocation = TryGetNewLocationForCREFTypeOperand(input.CheckPin.Operand.UId);
          }
          else if (gateBoxIdentInstance is IInstruction)
          {
            crossRefLocation = TryGetNewLocationForLREF(input.ActualUid);
          }
          else if (gateBoxIdentInstance is IBlockInterfaceInfo)
          {
            crossRefLocation = TryGetNewLocationForCREFBlockInterface(input.CheckPin.Operand.OwningGate.UId);
          }
          else
          {
            // A box ident of none of the three kinds falls back to a type-operand location.
            crossRefLocation = TryGetNewLocationForCREFTypeOperand(input.CheckPin.Operand.UId);
          }
        }
        else
        {
          // Uses the gate's first command, or 0 when the gate or its Commands is null or empty.
          crossRefLocation = GetNewIIdentXRefLocation(input.ActualUid, CrossRefAccessKind.Deprecated_Unknown, input.Gate?.Commands?.Length > 0 ? input.Gate.Commands[0].command : 0, false);
        }
      }
      else
      {
        // Every remaining pin is treated as a reference at the end of a short wire.
        IIdent operandInstance = overrideOperandIdent ?? IdentManager.Get(input.CheckPin.Operand.RefId);
        crossRefLocation = TryGetXRefLocationForReferenceInShortWire(operandInstance, input.ActualUid, input.Pin, input.Gate, gateBoxIdentInstance as IInstruction, gateBoxIdentInstance as IBlockInterfaceInfo);
      }

      // Any null result from the branches above is replaced by a Deprecated_Unknown location for
      // ActualUid.
      return crossRefLocation ?? GetNewIIdentXRefLocation(input.ActualUid, CrossRefAccessKind.Deprecated_Unknown, 0, false).Value;
    }
  }
}
