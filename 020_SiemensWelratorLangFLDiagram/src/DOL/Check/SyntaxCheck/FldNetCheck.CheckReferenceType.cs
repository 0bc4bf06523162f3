/*
 * Runs the syntax check for one diagram net and reports each problem through NetCheckErrorLogger;
 * nothing is returned. CheckReferenceType handles every part of Net.Parts in a fixed order: an
 * optional library-specific pre-check, then operand checks per connection against the pin
 * cardinality, which is adjusted for coils, counters and the library IsRequired flag. It then
 * reports missing operands on unwired pins of call boxes and extensible gates and applies the
 * LReal and mixed-type rules, the per-family rules, the instruction ident check and the library
 * post-check. After all parts it reports unwired, unvisited idents outside code layers and then
 * calls CheckLabelInNet. CheckAlarm is the helper called after CheckOperand to compare an alarm
 * pin's type with its ident's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNetCheck, Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes.INetCheckForFLDPossiblePinTypes, Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes.IForPossiblePinTypeBase
    {
        /// <summary>
        /// An error on one part never stops the later steps for that part or for the other parts; a
        /// break only leaves the innermost switch. The method reads Net, IsPlusTarget,
        /// m_FullLRealSupport and m_MaxOperandForJL from the instance, so they must be set before
        /// it is called.
        /// </summary>
        private void CheckReferenceType() {
			foreach (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part in this.Net.Parts.Values)
			{
				Siemens.Welrator.PlcLanguages.TechnologicalService.ILibElementSpecificSyntaxCheckData[] checkData;
				Siemens.Welrator.PlcLanguages.TechnologicalService.ILibElementSpecificSyntaxCheckData[] checkResults;
				// When this returns null, both library-specific blocks for this part are skipped.
				// Otherwise the checkData and checkResults arrays filled here are passed to both
				// the pre-language and post-language calls, so nothing between those calls
				// replaces them.
				Siemens.Welrator.PlcLanguages.TechnologicalService.ILibElementSpecificSyntaxCheck libSpecificCheck = this.GetLibSpecificCheck(part, out checkData, out checkResults);
				// Example: an instruction part with RefId 7 passes 7 to the library check; a gate
				// with no instruction part leaves refId null, which GetValueOrDefault turns into
				// the fallback.
				int? refId;
				if (libSpecificCheck != null)
				{
					// The part came from the collection being iterated, so this null branch only
					// supplies -1 as refId for non-instruction parts.
					if (part == null)
					{
						refId = null;
					}
					else
					{
						Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDInstructionPart asInstructionPart = part.AsInstructionPart;
						refId = ((asInstructionPart != null) ? new int?(asInstructionPart.RefId) : null);
					}
					// The library check runs before the language checks; BLE192 is logged only
					// when it fails and the resolved result is Dummy.
					if (!libSpecificCheck.PreLangSyntaxCheck(refId.GetValueOrDefault(-1), checkData, checkResults) && base.ResolveResultOfLibElementSpecificSyntaxCheck(checkResults, checkData) == Siemens.Welrator.PlcLanguages.PLInterface.LibElementSpecificSyntaxCheckResult.Dummy)
					{
						base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE192_DisplayNameExists, System.Array.Empty<object>());
					}
				}
				// Each connection takes at most one of two paths: the wired path when its wire
				// carries a reference, or the unwired path, which applies only to call boxes and
				// extensible-input gates.
				foreach (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection connection in part.AccessHelper.GetConnections())
				{
					Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference reference = null;
					if (connection.Wire != null)
					{
						// Only the first reference on the wire is judged. A wire with no
						// references leaves reference null, and because Wire is not null the
						// unwired branch is skipped too, so such a connection produces no error
						// here.
						reference = connection.Wire.AccessHelper.GetReferences().FirstOrDefault<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference>();
					}
					if (reference != null)
					{
						// card starts as the pin's own cardinality. It is changed only when the
						// reference has no ident and the part has a gate, so a reference that has
						// an ident is always judged against the unmodified pin cardinality.
						Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality card = connection.Pin.Card;
						// A reference without an ident on a gate gets a cardinality adjusted per
						// gate kind before it is judged, so a missing operand on an optional pin
						// is not reported as required.
						if (reference.Ident == null && part.Gate != null)
						{
							// A coil gate always treats its operand as optional here; a missing
							// operand is reported only if the reference has a display name.
							if (part.Gate is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGraphDrawingLayerCoilGate)
							{
								card = Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrOne;
							}
							else if (part.GateFacade.FamilyFacade.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Counter)
							{
								Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal counterGateType = part.GateFacade.GateType;
								// The unsigned subtraction is a range test: values below Cu wrap
								// to a large number, so only Cu and the next enum value stay
								// within 1; anything else takes the Cd branch.
								if ((uint)(counterGateType - Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Cu) > 1u)
								{
									if (counterGateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Cd)
									{
										// Only the pin named CD on a Cd counter, or CU on a
										// Cu-range counter, becomes mandatory; other counter pins
										// keep the library cardinality.
										if (connection.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.CD)
										{
											card = Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne;
										}
									}
								}
								else if (connection.Pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.CU)
								{
									card = Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne;
								}
							}
							else if (connection.Pin != null && connection.Pin.LibParameter != null)
							{
								bool isRequired = connection.Pin.LibParameter.IsRequired;
								// Align the pin cardinality with the library parameter's
								// IsRequired flag: required pins need at least one operand,
								// optional ones allow zero.
								switch (card)
								{
								// Example: an ExactOne pin whose library parameter is not required
								// becomes ZeroOrOne, so an empty reference without a display name
								// then produces no error in the switch below.
								case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne:
									if (isRequired)
									{
										break;
									}
									card = Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrOne;
									break;
								case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrOne:
									if (isRequired)
									{
										card = Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne;
									}
									break;
								// When optional, OneOrMany and TwoOrMany both become ZeroOrMany;
								// required pins keep their lower bound. ExactZero and ZeroOrMany
								// have no case here and stay unchanged.
								case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.OneOrMany:
								case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.TwoOrMany:
									if (!isRequired)
									{
										card = Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrMany;
									}
									break;
								}
							}
						}
						// ExactZero forbids a tag on a code layer; the one-or-more cases require
						// an ident; the zero-or-more cases check an ident only if present.
						switch (card)
						{
						case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactZero:
							if (reference.Ident != null && reference.Layer.IsLayerCode)
							{
								base.NetCheckErrorLogger.GenerateError(reference.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5112_GateCheck_NCContactTagIsNotPermitted, System.Array.Empty<object>());
							}
							break;
						case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne:
						case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.OneOrMany:
						case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.TwoOrMany:
							if (reference.Ident == null)
							{
								// The block type is resolved only when the ident is missing,
								// because it only decides which of several messages is logged.
								Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass blockType = this.ResolveBlockType(part);
								// On non-Plus targets an instance or parameter DB block reports
								// the specific cause: first mandatory connection, unresolved
								// display name, or too few operands.
								if (!this.IsPlusTarget && (blockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Instance || blockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ParamDB))
								{
									// Only the part's first connection, when not optional, gets
									// the plain null-ident error.
									if (!connection.Optional && connection.Equals(part.Connections.Values.First<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>()))
									{
										// This break leaves the cardinality switch, not the
										// connection loop, so the part's remaining connections are
										// still checked.
										this.GenerateErrorNullIdent(reference, reference.UId);
										break;
									}
									// The display name itself is the message argument. For
									// example, a reference that shows a name but has no ident gets
									// BLE4196 carrying that name.
									if (!string.IsNullOrEmpty(reference.DisplayName))
									{
										base.NetCheckErrorLogger.GenerateError(reference.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4196_GateCheck_NullIdentExist, new object[] { reference.DisplayName });
										break;
									}
									// This is the last fallback, for a connection that is neither
									// the first mandatory one nor carries a display name; the pin
									// name from GetPinName becomes the message argument.
									base.NetCheckErrorLogger.GenerateError(reference.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4539_GateCheck_TooLessOperandsForPin, new object[] { this.GetPinName(part, connection.Pin) });
									break;
								}
								// Plus targets, and blocks of any other type, always get the
								// generic null-ident error, whatever the connection position or
								// display name.
								this.GenerateErrorNullIdent(reference, reference.UId);
								break;
							}
							// CheckOperand runs before CheckAlarm, so the alarm type check only
							// follows the general operand check on the same reference.
							this.CheckOperand(reference, part, connection.Pin, connection.UId);
							this.CheckAlarm(connection, reference);
							break;
						case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrOne:
						case Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrMany:
							// An ident on an optional pin goes through the same operand and alarm
							// checks as on a mandatory pin.
							if (reference.Ident != null)
							{
								this.CheckOperand(reference, part, connection.Pin, connection.UId);
								this.CheckAlarm(connection, reference);
							}
							else if (reference.Ident == null && !string.IsNullOrEmpty(reference.DisplayName))
							{
								// An empty reference with no display name on an optional pin
								// produces no error at all.
								this.GenerateErrorNullIdent(reference, reference.UId);
							}
							break;
						}
					}
					else if (connection.Wire == null && connection.Pin != null && part.Gate != null)
					{
						// Only call boxes, polymorphic call boxes and the three extensible-input
						// families are checked for unwired pins; for any other gate an unwired pin
						// passes this step.
						if (part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.CallBox || part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.PolymorphicCallBoxGate || part.GateFacade.FamilyFacade.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.LREFExtensibleInputTwoOrMany || part.GateFacade.FamilyFacade.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.ExtensibleInput || part.GateFacade.FamilyFacade.FamilyType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.ExtensibleInputOneOrMany)
						{
							// This branch uses the pin's declared cardinality, not the adjusted
							// card from the wired branch, and a pin without a LibParameter counts
							// as required.
							Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality pinCard = connection.Pin.Card;
							// The unsigned subtraction accepts OneOrMany and the enum value after
							// it; together with ExactOne this covers every cardinality that needs
							// at least one operand.
							if ((pinCard == Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne || (uint)(pinCard - Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.OneOrMany) <= 1u) && (connection.Pin.LibParameter == null || connection.Pin.LibParameter.IsRequired))
							{
								// This is the same block-type split as in the wired branch, but
								// BLE4539 is anchored on the part rather than on a reference,
								// because this branch has none.
								Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass partBlockType = this.ResolveBlockType(part);
								if (!this.IsPlusTarget && (partBlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Instance || partBlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ParamDB))
								{
									// Reference is always null on this branch, so the else error
									// is the one raised.
									if (reference != null && !string.IsNullOrEmpty(reference.DisplayName))
									{
										base.NetCheckErrorLogger.GenerateError(reference.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4196_GateCheck_NullIdentExist, new object[] { reference.DisplayName });
									}
									else
									{
										base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4539_GateCheck_TooLessOperandsForPin, new object[] { this.GetPinName(part, connection.Pin) });
									}
								}
								else
								{
									// Plus targets and other block types get the generic
									// operand-required error, anchored on the part.
									base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
								}
							}
						}
					}
				}
				// Without full LReal support, LReal on either the source or destination side is
				// allowed only for gates listed by IsLRealOnGateAllowed.
				if (!this.m_FullLRealSupport && part.Gate != null && (part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LReal || part.DestType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LReal) && !Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.IdentInfoForSyntaxCheck.IsLRealOnGateAllowed(part.GateFacade.GateType))
				{
					// The literal "LReal" is the only message argument; a part gets one error even
					// when both its source and destination are LReal.
					base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4529_GateCheck_OperandTypeNotPermitted, new object[] { "LReal" });
				}
				// CheckTypesConstantsOnInput fills this with the UId the error is anchored on; it
				// is read only when that check fails.
				int mixedTypesUId;
				// The && short-circuits, so CheckTypesConstantsOnInput runs only when auto mode is
				// active for some template type of the part.
				if (part.PartAttributes.IsAutoModeIsActivatedForAnyTemplateType() && !this.CheckTypesConstantsOnInput(part, out mixedTypesUId))
				{
					base.NetCheckErrorLogger.GenerateError(mixedTypesUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5154_GateCheck_EntryMixedWildcardAndHardTypes, System.Array.Empty<object>());
				}
				// The family rules need a gate; a part without one goes straight on to the
				// instruction ident check and the library post-check.
				if (part.Gate != null)
				{
					Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType familyType = part.GateFacade.FamilyFacade.FamilyType;
					// The family cases log independently of the connection checks above, so one
					// part can receive both an operand error and a family error.
					switch (familyType)
					{
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Counter:
					{
						int setPinUId;
						// CheckIsPinConnected also returns the pin's UId through its out
						// parameter, which lets the error below be anchored on the unconnected
						// pin.
						bool setConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.S), out setPinUId);
						int presetPinUId;
						bool presetConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.PV), out presetPinUId);
						// Set and preset value must be wired together; whichever is missing is
						// flagged on its own pin.
						if (!setConnected && presetConnected)
						{
							base.NetCheckErrorLogger.GenerateError(setPinUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
						}
						// When both pins are connected, or neither is, no error is logged; at most
						// one of these two conditions can hold.
						if (setConnected && !presetConnected)
						{
							base.NetCheckErrorLogger.GenerateError(presetPinUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
						}
						break;
					}
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.CallBox:
						// Call-box operands are checked only here, because the instruction ident
						// check further down excludes this family.
						this.CheckCallBoxOperand(part);
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Joker:
						// Only the plain Joker gate type is rejected outright; other gate types in
						// the Joker family pass this step.
						if (part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Joker)
						{
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
						}
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Compare:
						// Only a VariantSingle source type gets these checks; any other compare
						// type leaves this case without an error.
						if (part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VariantSingle)
						{
							// Below language level V17 only the level error is logged, because the
							// RLO rule for EQ and the three following gate values sits in the else
							// branch. The negated-output test below runs at every level.
							if (!this.IdentInfo.CheckLanguageLevel(this.Parent, Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel.V17))
							{
								base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5183_CheckGate_WrongLanguageLevelForOperandType, new object[] { part.SrcType });
							}
							else if ((uint)(part.Gate.Type - Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.EQ) <= 3u)
							{
								base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4332_CheckGate_VariantCompareMustBeRLO, new object[] { part.SrcType });
							}
							Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection lineOutConnection;
							// A negated line output is rejected for a variant compare whether or
							// not that output is wired.
							if (part.AccessHelper.TryGetLineOutConnection(out lineOutConnection) && lineOutConnection.Negated)
							{
								Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire lineOutWire = lineOutConnection.Wire;
								int? wireUId;
								if (lineOutWire == null)
								{
									wireUId = null;
								}
								else
								{
									wireUId = lineOutWire.UId;
								}
								// Prefer the wire's id so the error points at the negated output;
								// fall back to the part when the output is unwired.
								int id = wireUId ?? part.UId;
								base.NetCheckErrorLogger.GenerateError(id, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5203_CheckGate_NotPermittedToBeNegated, System.Array.Empty<object>());
							}
						}
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Move:
					{
						// The conversion check runs first, with NotPermittedOperand as its
						// exception rule, and always runs whether or not the cardinality limit
						// below applies.
						this.CheckConversionOnMove(part, Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.NotPermittedOperand);
						int moveCardinality;
						// TryGetSingleCard fails when the part has no single cardinality, and then
						// no limit is checked.
						if (part.TryGetSingleCard(out moveCardinality) && moveCardinality > MAX_EXTENSIBLE_PINS_COUNT)
						{
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5130_GateCheck_CardinalityTooLarge, new object[] { MAX_EXTENSIBLE_PINS_COUNT });
						}
						break;
					}
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.BinaryNoTemplates:
						// Shift and rotate conversion rules apply only on Plus targets.
						if (!this.IsPlusTarget)
						{
							break;
						}
						// Only ROL and ROR, or SHL and SHR, get a conversion check, each pair with
						// its own exception rule; other gates of this family pass.
						switch (part.GateFacade.GateType)
						{
						case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.ROL:
						case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.ROR:
							this.CheckConversionOnMove(part, Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.UnsignedLinkageAllowed);
							break;
						case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.SHL:
						case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.SHR:
							this.CheckConversionOnMove(part, Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.LeadingBitValueAllowed);
							break;
						}
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Mux:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Demux:
					{
						int muxCardinality;
						// Mux and Demux share the MAX_MUX_CARDINALITY_COUNT limit, which is also
						// the message argument; a part with no single cardinality skips the limit.
						if (part.TryGetSingleCard(out muxCardinality) && muxCardinality > MAX_MUX_CARDINALITY_COUNT)
						{
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5130_GateCheck_CardinalityTooLarge, new object[] { MAX_MUX_CARDINALITY_COUNT });
						}
						// Date, Time and TimeOfDay source types are rejected, with the enum name
						// from EnumConverter as the message argument; this test runs even when the
						// cardinality error was logged.
						if (part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date || part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Time || part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TimeOfDay)
						{
							object[] errorArgs = new object[] { Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>(part.SrcType) };
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4529_GateCheck_OperandTypeNotPermitted, errorArgs);
						}
						break;
					}
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.IecTimer:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.IecCounter:
						// CTU and CTUD require both CU and PV to be connected, and each missing
						// pin is reported on its own UId.
						if (part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.CTU || part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.CTUD)
						{
							int countUpPinUId;
							bool countUpConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.CU), out countUpPinUId);
							int presetValuePinUId;
							bool presetValueConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.PV), out presetValuePinUId);
							if (!countUpConnected)
							{
								base.NetCheckErrorLogger.GenerateError(countUpPinUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
							}
							if (!presetValueConnected)
							{
								base.NetCheckErrorLogger.GenerateError(presetValuePinUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
							}
						}
						else if (part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.CTD)
						{
							int countDownPinUId;
							// For CTD the CD pin is always required; the LOAD and PV pairing below
							// works in one direction only.
							bool countDownConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.CD), out countDownPinUId);
							int loadPinUId;
							bool loadConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.LOAD), out loadPinUId);
							int presetValuePinUId;
							bool presetValueConnected = this.CheckIsPinConnected(part, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.PV), out presetValuePinUId);
							if (!countDownConnected)
							{
								base.NetCheckErrorLogger.GenerateError(countDownPinUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
							}
							// LOAD needs PV; PV without LOAD is allowed.
							if (loadConnected && !presetValueConnected)
							{
								base.NetCheckErrorLogger.GenerateError(presetValuePinUId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5111_CrossReference_OperandRequired, System.Array.Empty<object>());
							}
						}
						// Runs for every timer and counter gate type in these families, including
						// those with no pin rules above.
						this.CheckIecCounterTimerOperand(part);
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.JumpList:
					{
						int jumpListCardinality;
						// Without a single cardinality neither the upper limit nor the lower limit
						// is checked.
						if (!part.TryGetSingleCard(out jumpListCardinality))
						{
							break;
						}
						// The upper limit is checked first, so a part gets at most one cardinality
						// error; fewer than 2 jump targets is rejected.
						if (jumpListCardinality > this.m_MaxOperandForJL)
						{
							// The upper limit comes from the m_MaxOperandForJL field rather than a
							// constant, and it is also the message argument.
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5130_GateCheck_CardinalityTooLarge, new object[] { this.m_MaxOperandForJL });
							break;
						}
						if (jumpListCardinality < 2)
						{
							// Example: a jump list with cardinality 1 gets BLE5202 with argument
							// 2, while any cardinality from 2 up to the limit passes.
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5202_GateCheck_WrongCardinality, new object[] { 2 });
						}
						break;
					}
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.ExtensibleOutput:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.ExtensibleInput:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.ExtensibleInputOneOrMany:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.LREFExtensibleInputTwoOrMany:
					{
						// The Calc box check runs before the cardinality checks and does not
						// depend on them.
						if (part.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Calc)
						{
							this.CheckCalcBox(part);
						}
						int extensibleCardinality;
						if (!part.TryGetSingleCard(out extensibleCardinality))
						{
							break;
						}
						// A cardinality of zero hits this and breaks before the upper-limit test.
						if (extensibleCardinality < 1)
						{
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5134_GateCheck_LowerCardinalityLimitExceeded, new object[] { 1 });
							break;
						}
						// Cardinalities from 1 up to MAX_EXTENSIBLE_PINS_COUNT pass; the Move
						// family uses the same upper limit.
						if (extensibleCardinality > MAX_EXTENSIBLE_PINS_COUNT)
						{
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5130_GateCheck_CardinalityTooLarge, new object[] { MAX_EXTENSIBLE_PINS_COUNT });
						}
						break;
					}
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Switch:
						// Switch parts are checked entirely by CheckSwitchPart.
						this.CheckSwitchPart(part, false);
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.SuperCoil:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.SuperCoilIECTimer:
					{
						Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal coilGateType = part.GateFacade.GateType;
						// The unsigned subtraction accepts Set and the three enum values after it,
						// plus PtCoil, and rejects a Bool source type on any of them.
						if (((uint)(coilGateType - Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Set) <= 3u || coilGateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.PtCoil) && part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool)
						{
							// This Bool rule is the only check for super coils; other coil gate
							// types in these families pass whatever their source type.
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4530_CheckSuperCoils_BoolNotAllowed, System.Array.Empty<object>());
						}
						break;
					}
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.FieldRead:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.FieldWrite:
						// Only a Date source type is rejected for field read and write; Time and
						// TimeOfDay, which the Mux family rejects, pass here.
						if (part.SrcType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date)
						{
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4529_GateCheck_OperandTypeNotPermitted, new object[] { Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>(part.SrcType) });
						}
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.VariantCount:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.VariantContactsSingleOperand:
						// The arguments passed to CheckVariantPart vary by family: 1 for the
						// single-operand families and 2 for the two-input, get and put families,
						// while the last argument is 0 in every case.
						this.CheckVariantPart(part, 1, 0);
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.VariantContacts2INs:
						this.CheckVariantPart(part, 2, 0);
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.VariantGet:
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.VariantPut:
						this.CheckVariantPart(part, 2, 0);
						break;
					case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.AssignmentAttempt:
					{
						// Only the first entry of the types list is passed on; any further entries
						// are ignored.
						IList<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> typesList = part.PartAttributes.GetTypesList();
						// Assumes the types list has at least one entry; an empty list throws.
						this.CheckAssignmentAttemptType(part.UId, part.GateName, typesList[0]);
						break;
					}
					}
				}
				// Call boxes are skipped here because they are checked by CheckCallBoxOperand.
				if (part.AsCallPart is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDInstructionPart)
				{
					// This runs for any part whose AsCallPart is an instruction part, whether or
					// not a family case above already ran for it.
					if (part.GateFacade.FamilyFacade.FamilyType != Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.CallBox)
					{
						Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction genericInterface = part.AsInstructionPart.GenericInterface;
						if (genericInterface == null)
						{
							// A null GenericInterface leaves no ident to check, so BLE5001 on the
							// part takes the place of the ident check.
							base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE5001_IdentManager_IdentNotAvailable, System.Array.Empty<object>());
						}
						else
						{
							this.CheckIdent(part.UId, genericInterface, genericInterface.Display(), false, Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.None, true, null);
						}
					}
				}
				// The post-language library check runs after all per-part language checks, reusing
				// the same check data and results.
				if (libSpecificCheck != null)
				{
					// refId is computed again in the same way as before the language checks, so it
					// gets the same value for the same part.
					if (part == null)
					{
						refId = null;
					}
					else
					{
						Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDInstructionPart asInstructionPart = part.AsInstructionPart;
						refId = ((asInstructionPart != null) ? new int?(asInstructionPart.RefId) : null);
					}
					// As with the pre-check, BLE192 is logged only when the check fails and the
					// resolved result is Dummy, so one part can get this error once from each
					// phase.
					if (!libSpecificCheck.PostLangSyntaxCheck(refId.GetValueOrDefault(-1), checkData, checkResults) && base.ResolveResultOfLibElementSpecificSyntaxCheck(checkResults, checkData) == Siemens.Welrator.PlcLanguages.PLInterface.LibElementSpecificSyntaxCheckResult.Dummy)
					{
						base.NetCheckErrorLogger.GenerateError(part.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE192_DisplayNameExists, System.Array.Empty<object>());
					}
				}
			}
			// Runs after every part has been handled, since Visited is evaluated only then; an
			// unwired, unvisited ident outside a code layer is reported as useless.
			foreach (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference unusedReference in this.Net.References.Values)
			{
				// All four conditions must hold. An unwired reference without an ident, or one on
				// a code layer, is never reported here.
				if (unusedReference.Wire == null && unusedReference.Ident != null && !unusedReference.Layer.IsLayerCode && !unusedReference.Visited)
				{
					// The ident's display text is the only message argument.
					base.NetCheckErrorLogger.GenerateError(unusedReference.UId, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BLE4342_GateCheck_UselessOperand, new object[] { unusedReference.Ident.Display() });
				}
			}
			// Label checks run last, once all operand errors for the net have been logged.
			this.CheckLabelInNet(false);
        }
        /// <summary>
        /// Only pins of an alarm type are checked; the ident's type must match the pin's software
        /// type, otherwise the checker's error info is logged.
        /// </summary>
        private void CheckAlarm(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection connection, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference reference) {
			if (Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.IsAlarmType(connection.Pin.Type))
			{
				// The ident's type is resolved using the target's Plus flag and no exception rule
				// before it is compared with the pin.
				Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type = this.IdentInfo.TypeFromIdentForSyntaxCheck(reference.Ident, this.IsPlusTarget, Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.None);
				Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo;
				// The expected type is the pin type converted to a single operand software type;
				// CheckIsAlarmIdent fills errorInfo, which is read only when the check fails.
				if (!this.SyntaxChecker.CheckIsAlarmIdent(reference.UId, reference.Ident, type, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[]
				{
					Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(connection.Pin.Type, false)
				}, out errorInfo))
				{
					// This overload takes the whole ErrorInfo, so the logged error carries what
					// the checker prepared rather than an error code chosen here.
					base.NetCheckErrorLogger.GenerateError(errorInfo);
				}
			}
        }
    }
}
