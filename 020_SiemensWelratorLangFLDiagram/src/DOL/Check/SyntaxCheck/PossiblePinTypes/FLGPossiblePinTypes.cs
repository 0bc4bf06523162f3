/*
 * Works out, for one pin on a box in a function-diagram network, which data types the pin may
 * take, which type it is expected to have and which other operands it constrains, and writes all
 * of it into a PossiblePinTypesResult. The public GetPinType(checkPin, supportRefId) looks up the
 * box's instruction, called block interface and type operand, then runs FindGateInstance,
 * FindPinInstance and the overridden GetPinType in that order, because each step reads what the
 * one before it stored. The protected overrides replace base-class steps for particular box kinds:
 * call boxes, IEC timers and counters, moves, compare boxes and S_MOVE. They share state only
 * through the result object, and most of them first reset PossibleTypes, ExpectedType, the output
 * id arrays and the navigation fields before filling them. Lookups that depend on the diagram
 * model are passed on to the injected ISyntaxCheckForFLGPossiblePinTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Metering;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLPrivate;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.DOLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.Hw.IoSystem;
using Siemens.Welrator.Lang.Hw.PAEAInformation;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Tc;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLPrivate;
using Siemens.Welrator.Lang.Types.DOLPrivate.MC7plus;
using Siemens.Welrator.Lang.Types.DOLPrivate.MC7plusBX;
using Siemens.Welrator.Lang.Types.DOLPrivate.Platform;
using Siemens.Welrator.Lang.TypeSystem.DOLExternal;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.Internal.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ConstantFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes
{
    /// <summary>
    /// Pin-type resolution for the graphic function-diagram editor. The base class is created with
    /// isFLG set to true, and most pin, box and instance lookups are delegated to the helper
    /// interface that the constructor receives.
    /// </summary>
    internal class FLGPossiblePinTypes : PossiblePinTypesBase
    {
        /// <summary>
        /// The helper goes to the base class first, and a null helper is then rejected with
        /// ArgumentNullException. The property below reads the helper back from
        /// ForPossiblePinTypeBase.
        /// </summary>
        public FLGPossiblePinTypes(ISyntaxCheckForFLGPossiblePinTypes syntaxCheckForPossiblePinTypes) :
            base(syntaxCheckForPossiblePinTypes, isFLG: true)
        {
            if (syntaxCheckForPossiblePinTypes == null)
                throw new ArgumentNullException("syntaxCheckForPossiblePinTypes");
        }

        private ISyntaxCheckForFLGPossiblePinTypes SyntaxCheckForPossiblePinTypes
        {
            // The cast to the FLG-specific interface is what gives access to GetAllPinsFromOwner,
            // IsDynamicBox, GetInterfaceMember and the other diagram helpers used in this class.
            get { return (ISyntaxCheckForFLGPossiblePinTypes) ForPossiblePinTypeBase; }
        }

        /// <summary>
        /// The "implicit conversion error possible" option applies only to a box that is not the
        /// s_conv box (the name is compared ignoring case) and that has both an EN input and an ENO
        /// output.
        /// </summary>
        protected override bool BoxSupportesImplicitConversionErrorPossibleSupported(PossiblePinTypesResult result)
        {
            return !String.Equals(result.Owner.GateName, "s_conv", StringComparison.InvariantCultureIgnoreCase)
                   && IsBoxWithENENO(result);
        }

        /// <summary>
        /// Null-tolerant test: a null result, owner or pin list makes the null-conditional chain
        /// yield null, and the comparison with true turns that into false. Raw names are compared
        /// ignoring case, so a box with an EN input but no ENO output gives false. FindGateInstance
        /// also uses this result as both math flags.
        /// </summary>
        private static bool IsBoxWithENENO(PossiblePinTypesResult result)
        {
            return result?.Owner?.Inputs?.Any(input => String.Equals(input.RawName, "EN", StringComparison.InvariantCultureIgnoreCase)) == true
                   && result?.Owner?.Outputs?.Any(output => String.Equals(output.RawName, "ENO", StringComparison.InvariantCultureIgnoreCase)) == true;
        }

        /// <summary>
        /// Resolves a pin from the owner's TypeDescription list and its library parameter info when
        /// no gate description applies. Every output field is reset first, so values from earlier
        /// steps can't survive. After that the pin specifier picks the branch: enable, instance,
        /// Boolean output, or general data pin.
        /// </summary>
        private void ResolveBoxWithoutGate(PossiblePinTypesResult result)
        {
            // The type list is read before anything else and may be null, which is checked before
            // the scan below.
            TypeDescription[] lArrTypes = result.Owner.Types;

            result.BlockType = TypeClass.UNDEF;
            result.PinBlockBL = null;
            result.PinNavItem = null;
            result.ExpectedType = TypeClass.UNDEF;
            result.RefIDsPinsOutput = new int[0];
            result.UIdsPinsOutput = new int[0];
            result.PinStringLen = 0;
            result.PinTypeName = string.Empty;
            // OriginalPinType starts as the undefined type; only other steps, such as
            // SetOriginalTypeInputLenEqualsOutputLen, give it a real value.
            result.OriginalPinType = GetSplTypeForUndef();

            // An enable input of such a box takes no concrete data type, so the possible types
            // stay empty and the exception rule marks the pin as a polymorphic enable input.
            if (result.CheckPin.Operand.Pin.Specifier == PinSpecifiers.Enable)
            {
                result.ResetPossibleTypes();
                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ENABLE_INPUT;
            }
            else if (result.CheckPin.Operand.Pin.Specifier == PinSpecifiers.Instance)
            {
                // Passing true makes the instance types found on the box the possible types, as
                // well as setting BlockType.
                DetermineInstanceOnPolymorphicBox(result, true);
                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_INSTANCE;
            }
            else if (result.CheckPin.Operand.Pin.Specifier == PinSpecifiers.BOOL_OUT)
            {
                // A Boolean output pin always resolves to the single type Bool, and no rid is
                // attached.
                result.SetPossibleTypes(new[] {GetSplTypeNoRid(TypeClass.BOOL, "Bool")});
            }
            else
            {
                // The two names are filled from the library parameter only when it has no template
                // reference type; the scan below may overwrite pinSDTName.
                GetSDTAndFBTName(result, out string pinSDTName, out string pinFBTName);
                // For a dynamic box this returns the template reference type name when the
                // parameter is templated. It returns an empty string after it has set concrete
                // possible types itself. For any other owner it returns the passed name unchanged.
                string thisTypeName = DeterminePolymorphicBox(result, string.Empty);

                // POUSAGE replaces the exception only while nothing else has been set (GateOk),
                // and only for a missing gate, an LREF call box or a polymorphic call box gate.
                if (result.GateException == GateCheckExceptionRule.GateOk)
                    if (GateIsNullOrLREFCallBox(result)
                        || result.Gate.Type == GateTypeInternal.PolymorphicCallBoxGate)
                        result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE;

                // Concrete types already set by DeterminePolymorphicBox settle the pin: the first
                // one becomes the expected type and the type-list scan is skipped.
                if (result.PossibleTypes.Length > 0)
                {
                    result.ExpectedType = result.PossibleTypes[0].TypeClass;

                    return;
                }

                if (lArrTypes != null)
                {
                    // Names are compared ordinally, so the match is case-sensitive. Every path
                    // through the loop body ends in break, so only the first description whose
                    // name matches is ever used.
                    foreach (TypeDescription typeDescription in lArrTypes.Where(t => string.Equals(thisTypeName, t.Name, StringComparison.Ordinal)))
                    {
                        // When the instruction doesn't expose the internal interface, no data type
                        // conditions are added and PinNavItem stays null, which later prevents
                        // PinBlockBL from being resolved.
                        IInstructionInternal instructionInternal = result.Instruction as IInstructionInternal;

                        if (instructionInternal != null)
                        {
                            // The conditions are requested for this box's location (the network id
                            // in SupportRefId and the owner's UId) and for the matched template
                            // name.
                            result.AddDataTypeConditions(instructionInternal.GetDataTypeConditions(
                                result.SupportRefId, result.Owner.UId, typeDescription.Name));

                            result.PinNavItem = GetNavItemLibParam(instructionInternal, result.CheckPin.Operand.Pin.RawName,
                                result.SupportRefId, result.Owner.UId);
                        }

                        // By default the described type is the only possible type; the checks that
                        // follow may replace it with a more specific one.
                        result.SetPossibleTypes(new[] {typeDescription.Type});

                        // An undefined type class that still carries a name is treated as a user
                        // type: for example, an UNDEF entry named "MyType" becomes a UDT "MyType"
                        // with the same rid.
                        if (typeDescription.Type.TypeClass == TypeClass.UNDEF
                            && typeDescription.Type.Name.Length > 0)
                        {
                            result.SetPossibleTypes(new[]
                            {
                                GetSplType(result.PossibleTypes[0].Rid, TypeClass.UDT,
                                    result.PossibleTypes[0].Name)
                            });

                            pinSDTName = typeDescription.Type.Name;
                            break;
                        }

                        // For a named UDT or SDT the type's own name is used, unless the library
                        // reports template parameter types. In that case the last one wins, so
                        // with template parameters [A, B] the name becomes B.
                        if ((typeDescription.Type.TypeClass == TypeClass.UDT
                             || typeDescription.Type.TypeClass == TypeClass.SDT)
                            && typeDescription.Type.Name.Length > 0)
                        {
                            pinSDTName = typeDescription.Type.Name;

                            if (instructionInternal != null)
                            {
                                var templateParameterTypes =
                                    instructionInternal.LibraryElementServices.GetTemplateParameterTypes(typeDescription.Name,
                                        "Siemens.Simatic.IECPL");

                                if (templateParameterTypes.Count > 0)
                                {
                                    pinSDTName = templateParameterTypes[templateParameterTypes.Count - 1].Name;
                                }
                            }

                            // Only the name of the first possible type is replaced; its class and
                            // rid are kept.
                            result.SetPossibleTypes(new[] {GetSplTypeReplaceName(result.PossibleTypes[0], pinSDTName)});

                            break;
                        }

                        // The loop stops unless the type is a named SFB instance or function block
                        // type.
                        if ((typeDescription.Type.TypeClass != TypeClass.SFB_INST
                             && typeDescription.Type.TypeClass != TypeClass.FBT) ||
                            typeDescription.Type.Name.Length <= 0) break;

                        pinFBTName = typeDescription.Type.Name;

                        // The extended function block type can only be read from the navigation
                        // item found above, so without one the block logic stays null.
                        if (result.PinNavItem == null) break;
                        result.PinBlockBL = IdentInfo.GetPinExtendedTypeFBT(instructionInternal,
                            result.PinNavItem.TypeData.OperandSoftwareType());

                        break;
                    }
                }
            }

            // Choose first entry if the preceding code does not fix it.
            if (result.PossibleTypes.Length > 0 & result.ExpectedType == TypeClass.UNDEF)
                result.ExpectedType = result.PossibleTypes[0].TypeClass;
        }

        /// <summary>
        /// Last fallback of FindPinInstance: it builds a pin description when neither the called
        /// block interface nor the gate family produced one. The pin id is always a NUMBER pin,
        /// numbered when a position is known. The pin is typed from library parameter info if there
        /// is any, and otherwise from the checked pin's section.
        /// </summary>
        private void FindPinFromFLGPin(PossiblePinTypesResult result)
        {
            if (result.Pin == null)
            {
                // The call parameter number exists only for owners that are call references;
                // otherwise the position may be computed below.
                int? pinIndex = result.CallParameterNumber;

                // In DOL a 0-pin is the special PinID.Get(PinNames.NUMBER). The 0-pin is not in the library and get a special role in libparameter.
                // Because of this we search for an index of the pin and afterwards index + 1. If this index is equal to zero that should be the special index
                if (!pinIndex.HasValue && result.Gate != null)
                {
                    // Only polymorphic call box gates (with or without ENO) get a computed
                    // position. It is 1-based and counts the owner's inputs and then its outputs,
                    // skipping Boolean-output and enable-output pins.
                    if (result.Gate.Type == GateTypeInternal.PolymorphicCallBoxGate ||
                        result.Gate.Type == GateTypeInternal.PolymorphicNoENOCallBoxGate)
                    {
                        // A checked pin that is itself a Boolean or enable output gets no
                        // position, so it falls back to the un-numbered NUMBER id.
                        if (result.CheckPin.Operand.Pin.Specifier != PinSpecifiers.BOOL_OUT &&
                            result.CheckPin.Operand.Pin.Specifier != PinSpecifiers.EnableOut)
                        {
                            // Example: with inputs [P1 (Enable), P2] and outputs [P3 (EnableOut),
                            // P4], the counting gives P1 = 1, P2 = 2, P4 = 3, so checking P4
                            // yields position 3.
                            int i = 0;
                            foreach (IFLGPin pinOnOwner in result.Owner.Inputs.Concat(result.Owner.Outputs)
                                .Where(pin2 => pin2.Specifier != PinSpecifiers.BOOL_OUT &&
                                               pin2.Specifier != PinSpecifiers.EnableOut))
                            {
                                i++;
                                // The comparison is by reference, because the operator == on an
                                // interface type compares references; the checked pin must be the
                                // very instance held by the owner.
                                if (pinOnOwner == result.CheckPin.Operand.Pin)
                                {
                                    pinIndex = i;
                                    break;
                                }
                            }
                        }
                    }
                }

                IFLDPartConnectionInternalUId uid;
                if (pinIndex.HasValue)
                {
                    uid = new NumberedPinID(PinNames.NUMBER, pinIndex.Value);
                }
                else
                {
                    uid = PinID.Get(PinNames.NUMBER);
                }

                // The library parameter is matched by the checked pin's name or its raw name,
                // ignoring case.
                ILibraryParameterInfo libraryParameterInfo = GetLibraryParameterInfo(result);
                if (libraryParameterInfo != null)
                {
                    // With library info the pin becomes an LREFPin and is typed for this box
                    // location, the network id and the owner's UId.
                    result.Pin = new LREFPin(uid, libraryParameterInfo, result.Instruction)
                        .SetType(result.SupportRefId, result.Owner.UId);
                }
                else
                {
                    // As in ResolveBoxWithoutGate, an enable input without library info gets no
                    // possible types and the polymorphic enable-input exception.
                    if (result.CheckPin.Operand.Pin.Specifier == PinSpecifiers.Enable)
                    {
                        result.ResetPossibleTypes();
                        result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ENABLE_INPUT;
                    }

                    Pin pin = new Pin();
                    pin.Init(uid);
                    if (result.CheckPin?.Operand?.Pin != null)
                        pin.Section = result.CheckPin.Operand.Pin.Section;

                    pin.Dir = GetPinDirectionFromSection(result.CheckPin.Operand.Pin.Section);

                    result.Pin = pin;
                }

                // The connection id is published only for a numbered NUMBER pin; the un-numbered
                // one leaves FldConnectionUId unchanged.
                if (result.Pin != null && result.Pin.UId.Name == PinNames.NUMBER)
                    if (result.Pin.UId.PinNumber.HasValue)
                        result.FldConnectionUId = result.Pin.UId;
            }
        }


        /// <summary>
        /// Handles IEC timer pins. A pin whose Type is still the enum's zero value is polymorphic,
        /// so its possible types are worked out from the box context. A typed pin of a timer-family
        /// gate takes its own type directly.
        /// </summary>
        protected override void DetermineIecTimer(PossiblePinTypesResult result)
        {
            if (result.Pin.Type == 0)
            {
                result.ResetPossibleTypes();
                result.ExpectedType = TypeClass.UNDEF;
                result.BlockType = TypeClass.UNDEF;
                result.UIdsPinsOutput = new int[0];
                result.RefIDsPinsOutput = new int[0];

                // Without an owner the result keeps its reset state; this return comes before the
                // gate is read further down.
                if (result.Owner == null)
                {
                    return;
                }

                // INOUT is the direction FindPinInstance gives to the "operand" pin of timer and
                // counter gates, that is, the pin that holds the instance.
                if (result.Pin.Dir == PinDirection.INOUT)
                {
                    if (result.IsPlusTarget)
                    {
                        // Fail-safe
                        if (result.Instruction != null && result.Instruction.FailSafe)
                        {
                            // A fail-safe instruction on a plus target resolves the operand pin to
                            // the instance types of the box and stops here.
                            DetermineInstanceOnPolymorphicBox(result, true);
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_INSTANCE;
                            return;
                        }
                        else
                        {
                            // Non fail-safe

                            TypeClass selectedType = GetSelectedTypeForIECCounterTimer(result);
                            // The ANY exception is set before the selected type is examined, so
                            // every non-fail-safe branch below ends with it.
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY;
                            // NOTYPE comes from a box type string that is neither a simple type
                            // nor one of the known groups. The full list of plus-target timer
                            // types is offered, and the method returns, which skips the coil and Q
                            // checks below.
                            if (selectedType == TypeClass.NOTYPE)
                            {
                                result.SetPossibleTypes(
                                    IdentInfo.GetPlusTimerTypes(Parent, true));
                                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY;
                                return;
                            }
                            else if (selectedType == TypeClass.UNDEF)
                            {
                                result.SetPossibleTypes(
                                    IdentInfo.GetPlusTimerTypes(Parent, true));
                            }
                            else
                            {
                                // A concrete type gives a single possible type; its rid comes from
                                // IecTimerCounterTypeRid and its name from the enum's ToString.
                                int rid =
                                    IdentInfo.IecTimerCounterTypeRid(selectedType);
                                result.SetPossibleTypes(new[]
                                    {GetSplType(rid, selectedType, selectedType.ToString())});
                            }
                        }
                    }
                    else
                    {
                        DetermineInstanceOnPolymorphicBox(result, true);
                        result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_INSTANCE;
                    }
                }
                else
                {
                    // A dynamic box resolves its other pins through the template name "SrcType".
                    // On targets other than plus, only BlockType is taken from the instance, and
                    // POUSAGE is set once that block type is known.
                    if (IsDynamicBox(result))
                    {
                        DetermineType(result, "SrcType");
                        //integrierte Coils brauchen keine Instanz
                        if (!result.IsPlusTarget)
                        {
                            DetermineInstanceOnPolymorphicBox(result, false);
                            if (result.BlockType != TypeClass.UNDEF)
                                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE;
                        }
                    }
                    else
                    {
                        // A static box uses the name of its first type description as the template
                        // name; with no descriptions it falls back to the timer type list for
                        // targets other than plus.
                        if (result.Owner.Types != null && result.Owner.Types.Length > 0)
                        {
                            DetermineType(result, result.Owner.Types[0].Name);
                        }
                        else
                        {
                            result.SetPossibleTypes(
                                IdentInfo.GetPlusTimerTypes(Parent, false));
                        }
                    }

                    if (result.PossibleTypes.Length > 0)
                    {
                        result.ExpectedType = result.PossibleTypes[0].TypeClass;
                    }
                }


                // A PT coil can narrow the types further from the instance operand wired to it,
                // and the first remaining type becomes the expected type again.
                if (result.Gate.Type == GateTypeInternal.PtCoil)
                {
                    GetExpectedDatatypeFromIECTimerCoil(result);
                    if (result.PossibleTypes.Length > 0)
                    {
                        result.ExpectedType = result.PossibleTypes[0].TypeClass;
                    }
                }


                // A TIME or LTIME output on a plus target is the elapsed-time output, which gets
                // its own Q exception rule.
                if ((result.ExpectedType == TypeClass.TIME || result.ExpectedType == TypeClass.LTIME)
                    && (result.Pin.Dir == PinDirection.OUT && result.IsPlusTarget))
                {
                    result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_Q;
                }
            }
            else if (result.Gate.Family.Type == FamilyType.IecTimer)
            {
                // A typed pin of a timer-family gate takes its own type. A TIME or LTIME output on
                // a plus target returns with the Q exception, and a Bool pin gets the BOOL
                // exception. Typed pins of other families are left as they are.
                result.ExpectedType = result.Pin.Type;
                if (result.Pin.Dir == PinDirection.OUT)
                {
                    if (result.ExpectedType == TypeClass.TIME || result.ExpectedType == TypeClass.LTIME)
                    {
                        if (result.IsPlusTarget)
                        {
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_Q;
                            return;
                        }
                    }
                }

                if (result.ExpectedType == TypeClass.BOOL)
                {
                    result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_BOOL;
                }
            }
        }

        /// <summary>
        /// Resolves IEC counter pins in the same way as DetermineIecTimer, with three differences:
        /// the output id arrays are not reset, the type list comes from GetPlusCounterTypes, and
        /// every non-INOUT pin resolves through "SrcType" whether or not the box is dynamic.
        /// </summary>
        protected override void DetermineIecCounter(PossiblePinTypesResult result)
        {
            if (result.Pin.Type == 0)
            {
                result.ResetPossibleTypes();
                result.ExpectedType = TypeClass.UNDEF;
                result.BlockType = TypeClass.UNDEF;

                if (result.Owner == null)
                {
                    return;
                }


                if (result.Pin.Dir == PinDirection.INOUT)
                {
                    if (result.IsPlusTarget)
                    {
                        // Fail-safe
                        if (result.Instruction != null && result.Instruction.FailSafe)
                        {
                            // A fail-safe instruction resolves the instance types and sets the
                            // instance exception, without the early return used for timers.
                            DetermineInstanceOnPolymorphicBox(result, true);
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_INSTANCE;
                        }
                        else
                        {
                            // Non fail-safe

                            TypeClass selectedType = GetSelectedTypeForIECCounterTimer(result);

                            // Only NOTYPE selects the full counter type list. Any other value,
                            // including UNDEF, is passed to IecTimerCounterTypeRid and gives a
                            // single type.
                            if (selectedType == TypeClass.NOTYPE)
                            {
                                result.SetPossibleTypes(GetPlusCounterTypes());
                                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY;
                            }
                            else
                            {
                                int rid = IdentInfo.IecTimerCounterTypeRid(selectedType);
                                result.SetPossibleTypes(new[]
                                    {GetSplType(rid, selectedType, selectedType.ToString())});
                                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY;
                            }
                        }
                    }
                    else
                    {
                        DetermineInstanceOnPolymorphicBox(result, true);
                        result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_INSTANCE;
                    }
                }
                else
                {
                    // The counter's value pins always resolve through the template name "SrcType",
                    // and the first type found becomes the expected type.
                    DetermineType(result, "SrcType");

                    if (result.PossibleTypes.Length > 0)
                    {
                        result.ExpectedType = result.PossibleTypes[0].TypeClass;
                    }

                    //integrierte Coils brauchen keine Instanz
                    if (!result.IsPlusTarget)
                    {
                        DetermineInstanceOnPolymorphicBox(result, false);
                        if (result.BlockType != TypeClass.UNDEF)
                        {
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE;
                        }
                    }
                }
            }
            else
            {
                // A typed counter pin takes its own type, and a Bool pin is marked with the BOOL
                // exception; the gate family is not checked here.
                result.ExpectedType = result.Pin.Type;
                if (result.ExpectedType == TypeClass.BOOL)
                    result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_BOOL;
            }
        }

        /// <summary>
        /// Resolves a pin of a call box. The pin is looked up as a member of the called block's
        /// interface, which gives the expected type, rid, string length and function block logic.
        /// Pins that carry a library parameter, or that are untyped on a polymorphic call gate, go
        /// to ResolveBoxWithoutGate. The instance pin of an untyped call gets the types its called
        /// block kind allows.
        /// </summary>
        protected override void DetermineCallBox(PossiblePinTypesResult result)
        {
            // The interface lookup is done only for numbered call parameters when the type operand
            // is valid.
            if (result.CallParameterNumber.HasValue && IsTypeOperandValid(result))
            {
                IMemberDataView se = result.TypeOperand.GetMemberDataView();
                if (se != null && !se.IsDisposed)
                {
                    // The access path has one element, the pin name, so only top-level interface
                    // members are found.
                    IMemberContainer member = se.Lookup(new AccessPath { { result.CheckPin.Operand.Pin.Name } }).Member;

                    if (member != null)
                    {
                        result.PinNavItem = member;
                        if (result.PinNavItem.TypeData.IsArray)
                        {
                            result.ExpectedType = TypeClass.ARRAY;
                        }
                    }
                    else
                    {
                        // #809769 - Validity check of the called instance not possible, because the instance does not exist anymore
                        bool isDynamicBox = IsDynamicBox(result, out int masterId);

                        // When the called master ident exists but is no longer valid, the method
                        // returns and leaves the result exactly as it was.
                        if (isDynamicBox && masterId != -1)
                        {
                            IIdent ident = IdentManager.Get(masterId);
                            if (ident != null && !ident.IsValid())
                                return;
                        }
                    }
                }
            }

            // BlockType is the called block's type class, except for the ENO pin and the
            // un-numbered NUMBER pin.
            if (result.Pin.UId.Name != PinNames.ENO &&
                !Equals(result.Pin.UId, PinID.Get(PinNames.NUMBER)))
                if (result.TypeOperand != null)
                    result.BlockType = result.TypeOperand.Type.TypeClass;


            if (result.PinNavItem != null)
            {
                // A member found in the interface decides the expected type; arrays keep the ARRAY
                // class set above only until this line replaces it with the operand type.
                result.ExpectedType = result.PinNavItem.TypeData.OperandType;
                // The shifts work on int, so only the low 16 bits are kept, and they are
                // sign-extended: a rid of 0x00030012 gives 18, while a low word of 0x8005 gives
                // -32763.
                int pinRid = (int) (uint) result.PinNavItem.TypeData.RId << 16 >> 16;

                string pinTypeName = result.PinNavItem.TypeName;
                // For arrays the name is taken without constants, so the possible type names the
                // array type rather than a declared bound expression.
                if (result.PinNavItem.TypeData.IsArray)
                    pinTypeName =
                        result.PinNavItem.TypeData.GetTypeNameWithoutConstants(false);

                // checking for ref to member type.
                if (IdentInfo.IsRefToMember(result.PinNavItem))
                {
                    result.AddDataTypeConditions(new[] {DataTypeConditions.RefToMember});
                }

                // Any pin found in the interface is resolved as a port; an external function block
                // type below upgrades it to TARGETOBJ.
                result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_PORT;

                switch (result.Pin.Type)
                {
                    case TypeClass.STRING:
                    case TypeClass.WSTRING:
                        // The string length is taken only for string types, and never for the
                        // return value.
                        if (result.PinNavItem.TypeData.IsAnyString && result.Pin.Dir != PinDirection.RETURN)
                            result.PinStringLen = (uint) result.PinNavItem.TypeData.MaxStringLength;

                        result.PinTypeName = result.PinNavItem.TypeName;
                        break;

                    case TypeClass.FB_INST:
                    case TypeClass.MULTI_INST:
                    case TypeClass.FBT:
                    case TypeClass.SFB_INST:
                        // For instance-like pins the block logic can only be read when the type is
                        // external to this block, which is also what sets TARGETOBJ.
                        if (result.PinNavItem.TypeData.IsExternalType)
                        {
                            result.PinBlockBL = result.PinNavItem.TypeData.GetExternalBlockLogic();
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_TARGETOBJ;
                        }

                        break;
                }

                // The possible type uses the pin's own Type as its class, with the member's rid
                // and name; a blank name leaves the possible types unchanged.
                if (!String.IsNullOrWhiteSpace(pinTypeName))
                    result.SetPossibleTypes(new[] {GetSplType(pinRid, result.Pin.Type, pinTypeName)});
            }

            // A pin carrying a library parameter is finally resolved by ResolveBoxWithoutGate,
            // which first resets the fields set above.
            if (result.Pin.LibParameter != null)
            {
                ResolveBoxWithoutGate(result);
            }
            else if (result.Pin.Type == 0)
            {
                // An untyped pin on a polymorphic call gate is resolved without the gate, and
                // nothing after this step runs.
                if (result.Gate.Type == GateTypeInternal.PolymorphicCallBoxGate)
                {
                    ResolveBoxWithoutGate(result);
                    return;
                }

                // The remaining untyped pin other than the un-numbered NUMBER pin is the instance
                // pin, so its types depend on the kind of block called.
                if (!Equals(result.Pin.UId, PinID.Get(PinNames.NUMBER)))
                {
                    result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_INSTANCE;

                    result.ResetPossibleTypes();
                    if (result.TypeOperand != null)
                    {
                        switch (result.TypeOperand.Type.TypeClass)
                        {
                            case TypeClass.FB:
                                // An FB call accepts a DB_ANY on plus targets or a Block_DB
                                // otherwise, and also a multi-instance whose rid is the block
                                // number; block kinds other than those listed leave the list
                                // empty.
                                result.SetPossibleTypes(new[]
                                {
                                    result.IsPlusTarget
                                        ? GetSplTypeNoRid(TypeClass.DB_ANY, "DB_ANY")
                                        : GetSplTypeNoRid(TypeClass.DB, "Block_DB"),
                                    GetSplType(result.TypeOperand.Number, TypeClass.FB_INST, "Multi_FB")
                                });
                                break;
                            case TypeClass.SFB:
                                result.SetPossibleTypes(new[]
                                {
                                    result.IsPlusTarget
                                        ? GetSplTypeNoRid(TypeClass.DB_ANY, "DB_ANY")
                                        : GetSplTypeNoRid(TypeClass.DB, "Block_DB"),
                                    GetSplType(result.TypeOperand.Number, TypeClass.FB_INST, "Multi_SFB")
                                });
                                break;
                            case TypeClass.FC:
                                result.SetPossibleTypes(new[]
                                    {GetSplTypeNoRid(TypeClass.FC, "Block_FC")});
                                break;
                            case TypeClass.SFC:
                                result.SetPossibleTypes(new[]
                                    {GetSplTypeNoRid(TypeClass.SFC, "Block_SFC")});
                                break;
                            case TypeClass.OB:
                                result.SetPossibleTypes(new[]
                                    {GetSplTypeNoRid(TypeClass.OB, "Block_OB")});
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base resolution runs only when the pin has an owner.
        /// </summary>
        protected override void DetermineBinaryType(PossiblePinTypesResult result)
        {
            if (result.Owner != null)
            {
                base.DetermineBinaryType(result);
            }
        }

        /// <summary>
        /// Resolves a pin through a type name. DeterminePolymorphicBox either settles the types
        /// itself or supplies a template name; a blank name falls back to the pin's template
        /// reference type. The first type description whose name matches exactly is then expanded,
        /// and without a match the single undefined type is used.
        /// </summary>
        protected override void DetermineType(PossiblePinTypesResult result, string typeName = null)
        {
            // The owner is dereferenced here, so callers must have a non-null owner.
            var lArrTypes = result.Owner.Types;
            typeName = DeterminePolymorphicBox(result, typeName);

            if (result.PossibleTypes.Length > 0)
                return;

            if (String.IsNullOrWhiteSpace(typeName))
                typeName = result.Pin.TemplateReferenceType;

            if (lArrTypes != null)
                foreach (var typeDescription in lArrTypes)
                {
                    if (!String.Equals(typeDescription.Name, typeName, StringComparison.Ordinal)) continue;
                    // The described type name is lower-cased before expansion. For example, a
                    // description named "SrcType" whose type is ANY_REAL becomes "any_real", which
                    // gives Real and LReal if the PLC does not resolve it as a simple type.
                    result.SetPossibleTypes(DetermineTypeFromStringToArray(typeDescription.Type.Name.ToLowerInvariant()));
                    return;
                }

            result.SetPossibleTypes(new[] {GetSplTypeForUndef()});
        }

        /// <summary>
        /// Starts both names empty, and fills one from the library parameter only when it has no
        /// template reference type. A UDT or SDT gives the structure name, and an FB or SFB
        /// instance gives the block type name. A null parameter matches no case and leaves both
        /// empty.
        /// </summary>
        private static void GetSDTAndFBTName(PossiblePinTypesResult result, out string pinSDTName, out string pinFBTName)
        {
            pinSDTName = string.Empty;
            pinFBTName = string.Empty;

            ILibraryParameterInfo libraryParameterInfo = result.LibraryParameterInfo;
            if (libraryParameterInfo?.TemplateReferenceType == null)
                switch (libraryParameterInfo?.Type.TypeClass)
                {
                    case TypeClass.UDT:
                    case TypeClass.SDT:
                        if (libraryParameterInfo.Type.Name != null)
                            pinSDTName = libraryParameterInfo.Type.Name;

                        break;
                    case TypeClass.FB_INST:
                    case TypeClass.SFB_INST:
                        if (libraryParameterInfo.Type.Name != null)
                            pinFBTName = libraryParameterInfo.Type.Name;

                        break;
                }
        }

        /// <summary>
        /// Only dynamic boxes are handled: all output fields are reset, and BlockType is taken from
        /// the box instance without touching the possible types. The return value tells callers how
        /// to continue: the template name to look up, or an empty string once the types have been
        /// set here. Other owners get their type name back with the result untouched.
        /// </summary>
        private string DeterminePolymorphicBox(PossiblePinTypesResult result, string typeName)
        {
            if (result.Owner is IFLGDynamicBox dynBox)
            {
                result.ResetPossibleTypes();
                result.BlockType = TypeClass.UNDEF;
                result.PinBlockBL = null;
                result.RefIDsPinsOutput = new int[0];
                result.UIdsPinsOutput = new int[0];
                result.PinNavItem = null;
                result.PinStringLen = 0;
                result.PinTypeName = string.Empty;

                DetermineInstanceOnPolymorphicBox(result, false);

                IInstruction instruction = result.Instruction;
                var libraryParameterInfo = result.LibraryParameterInfo;
                // A dynamic box without an instruction or library parameter keeps the reset state
                // and passes the type name through unchanged.
                if (instruction != null && libraryParameterInfo != null)
                {
                    if (libraryParameterInfo.TemplateReferenceType != null)
                    {
                        typeName = libraryParameterInfo.TemplateReferenceType;
                    }
                    else
                    {
                        // A non-templated parameter starts with its declared type; the switch then
                        // adds details for the type classes listed.
                        result.SetPossibleTypes(new[] {libraryParameterInfo.Type});

                        switch (libraryParameterInfo.Type.TypeClass)
                        {
                            case TypeClass.FB_INST:
                            case TypeClass.SFB_INST:
                                if (libraryParameterInfo.Type.Name != null)
                                {
                                    // A named FB or SFB instance parameter gets its extended block
                                    // logic and the TARGETOBJ rule.
                                    result.PinBlockBL =
                                        IdentInfo.GetPinExtendedTypeFBT(instruction, libraryParameterInfo.Type);
                                    result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_TARGETOBJ;
                                }

                                break;

                            case TypeClass.ARRAY:
                                // For arrays the interface member of the library implementation
                                // gives the full array type, which replaces the declared one when
                                // it is found.
                                result.PinNavItem = GetNavItemLibParam(instruction, libraryParameterInfo.Name,
                                    result.SupportRefId, dynBox.UId);
                                if (result.PinNavItem != null)
                                {
                                    result.SetPossibleTypes(new[] {result.PinNavItem.SplType});
                                }

                                break;

                            case TypeClass.STRUCT:
                            case TypeClass.TYPE:
                            case TypeClass.DUDT:
                                // Structured types only record the navigation item; the declared
                                // type stays the possible type.
                                result.PinNavItem = GetNavItemLibParam(instruction, libraryParameterInfo.Name,
                                    result.SupportRefId, dynBox.UId);
                                break;

                            case TypeClass.STRING:
                            case TypeClass.WSTRING:
                                var item = GetNavItemLibParam(instruction, libraryParameterInfo.Name,
                                    result.SupportRefId, dynBox.UId);
                                if (item != null)
                                {
                                    // As in DetermineCallBox, the string length is taken only for
                                    // string types and never for the return value; the type name
                                    // is kept either way.
                                    if (item.TypeData.IsAnyString && result.Pin.Dir != PinDirection.RETURN)
                                        result.PinStringLen = (uint) item.TypeData.MaxStringLength;

                                    result.PinTypeName = item.TypeName;
                                }

                                break;

                            case TypeClass.UNDEF:
                                // An undefined declared type clears the list, so callers find no
                                // types and fall back to their own lookup.
                                result.ResetPossibleTypes();
                                break;
                        }

                        return string.Empty;
                    }
                }
            }

            return typeName;
        }

        /// <summary>
        /// Finds the member for a parameter name in the interface of the library implementation
        /// used at this box location, given the network id and box UId. A null instruction, usage
        /// or implementation makes the whole chain, and so the result, null.
        /// </summary>
        private static IMember GetNavItemLibParam(IInstruction instruction, string pinName, int netId, int uId)
        {
            // part usage im library mit dem part usage FLD-Editor auf der box holen
            var implementation = instruction?.GetInstructionUsageForLocation(netId, uId)?.InstructionImplementation
                .GetCodeBlock("Siemens.Simatic.IECPL");
            var view = implementation?.BlockInterface.CreateDataView((ViewElements) 1023);

            return view?.Lookup(new AccessPath { { pinName } }).Member;
        }

        /// <summary>
        /// Picks the concrete IEC timer or counter type chosen on the box. The first type
        /// description's type name is expanded, and its first entry is passed to
        /// ResolveTypeForIECCounterTimer. No descriptions, or an expansion that gives nothing,
        /// return UNDEF; an unknown name expands to NOTYPE, which callers treat separately.
        /// </summary>
        private TypeClass GetSelectedTypeForIECCounterTimer(PossiblePinTypesResult result)
        {
            ISplSwType[] lArrTypes;
            if (result.Owner.Types != null && result.Owner.Types.Length > 0)
            {
                lArrTypes = DetermineTypeFromStringToArray(result.Owner.Types[0].Type.Name);
            }
            else
            {
                return TypeClass.UNDEF;
            }

            if (lArrTypes.Length == 0)
            {
                return TypeClass.UNDEF;
            }

            return IdentInfo.ResolveTypeForIECCounterTimer(lArrTypes[0].TypeClass);
        }

        /// <summary>
        /// Turns a type string into a list of candidate types. A type the PLC resolves as simple
        /// gives one entry. Otherwise the ANY_* group names give the types that group allows for
        /// the PLC scope, an empty string gives an empty array, and any other string gives a single
        /// NOTYPE "NotChosen" entry.
        /// </summary>
        private ISplSwType[] DetermineTypeFromStringToArray(string typeString)
        {
            ISplSwType[] splSwTypes;

            TypeClass tclass = DetermineSimpleTypeFromString(typeString, out string tname);
            if (tclass != TypeClass.UNDEF)
            {
                splSwTypes = new[] {GetSplTypeNoRid(tclass, tname)};
                return splSwTypes;
            }

            if (tclass == TypeClass.UNDEF && String.IsNullOrEmpty(typeString))
            {
                return new ISplSwType[0];
            }

            // The group names are matched after lower-casing, so the match ignores case.
            switch (typeString.ToLowerInvariant())
            {
                case "any_bit":
                    // Controller and HMI targets include the 64-bit LWord; every other scope
                    // offers DWord down to Bool.
                    if (Parent.PLC.PlcScope == PlcScope.Controller ||
                        Parent.PLC.PlcScope == PlcScope.HmiTarget)
                        splSwTypes = new[]
                        {
                            GetSplTypeNoRid(TypeClass.LWORD, "LWord"),
                            GetSplTypeNoRid(TypeClass.DWORD, "DWord"),
                            GetSplTypeNoRid(TypeClass.WORD, "Word"),
                            GetSplTypeNoRid(TypeClass.BYTE, "Byte"),
                            GetSplTypeNoRid(TypeClass.BOOL, "Bool")
                        };
                    else
                        splSwTypes = new[]
                        {
                            GetSplTypeNoRid(TypeClass.DWORD, "DWord"),
                            GetSplTypeNoRid(TypeClass.WORD, "Word"),
                            GetSplTypeNoRid(TypeClass.BYTE, "Byte"),
                            GetSplTypeNoRid(TypeClass.BOOL, "Bool")
                        };

                    break;
                case "any_real":
                    splSwTypes = new[]
                    {
                        GetSplTypeNoRid(TypeClass.REAL, "Real"),
                        GetSplTypeNoRid(TypeClass.LREAL, "LReal")
                    };
                    break;
                case "any_int":
                    // Three tiers: controllers and HMI targets get all eight signed and unsigned
                    // widths, logic modules drop the 64-bit types, and any other scope offers only
                    // DInt and Int.
                    if (Parent.PLC.PlcScope == PlcScope.Controller ||
                        Parent.PLC.PlcScope == PlcScope.HmiTarget)
                        splSwTypes = new[]
                        {
                            GetSplTypeNoRid(TypeClass.LINT, "LInt"),
                            GetSplTypeNoRid(TypeClass.DINT, "DInt"),
                            GetSplTypeNoRid(TypeClass.INT, "Int"),
                            GetSplTypeNoRid(TypeClass.SINT, "SInt"),
                            GetSplTypeNoRid(TypeClass.ULINT, "ULInt"),
                            GetSplTypeNoRid(TypeClass.UDINT, "UDInt"),
                            GetSplTypeNoRid(TypeClass.UINT, "UInt"),
                            GetSplTypeNoRid(TypeClass.USINT, "USInt")
                        };
                    else if (Parent.PLC.PlcScope == PlcScope.LogicModule)
                        splSwTypes = new[]
                        {
                            GetSplTypeNoRid(TypeClass.DINT, "DInt"),
                            GetSplTypeNoRid(TypeClass.INT, "Int"),
                            GetSplTypeNoRid(TypeClass.SINT, "SInt"),
                            GetSplTypeNoRid(TypeClass.UDINT, "UDInt"),
                            GetSplTypeNoRid(TypeClass.UINT, "UInt"),
                            GetSplTypeNoRid(TypeClass.USINT, "USInt")
                        };
                    else
                        splSwTypes = new[]
                        {
                            GetSplTypeNoRid(TypeClass.DINT, "DInt"),
                            GetSplTypeNoRid(TypeClass.INT, "Int"),
                        };

                    break;
                case "any_date":
                    // On controller and HMI targets ANY_DATE gives only the undefined type; other
                    // scopes offer Date_And_Time, Date and Time_Of_Day.
                    if (Parent.PLC.PlcScope == PlcScope.Controller || Parent.PLC.PlcScope == PlcScope.HmiTarget)
                        splSwTypes = new[]
                            {GetSplTypeNoRid(TypeClass.UNDEF, "Undef")};
                    else
                        splSwTypes = new[]
                        {
                            GetSplTypeNoRid(TypeClass.DT, "Date_And_Time"),
                            GetSplTypeNoRid(TypeClass.DATE, "Date"),
                            GetSplTypeNoRid(TypeClass.TOD, "Time_Of_Day")
                        };
                    break;
                default:
                    // Callers detect this NOTYPE entry to mean that no concrete type is selected.
                    splSwTypes = new[]
                        {GetSplTypeNoRid(TypeClass.NOTYPE, "NotChosen")};
                    break;
            }

            return splSwTypes;
        }

        protected override void CheckAndResolveSpecificPolymorphicBox(PossiblePinTypesResult result)
        {
            // The success flag from GetExpectedDatatypeFromBox is not used here.
            GetExpectedDatatypeFromBox(result);
        }

        /// <summary>
        /// Refines the types of a PT coil pin. The INOUT operand pin records the operand wired to
        /// the inputs as the one to update. The OUT pin narrows the possible types to the IEC type
        /// of the instance operand when that type is among the current ones.
        /// </summary>
        private void GetExpectedDatatypeFromIECTimerCoil(PossiblePinTypesResult result)
        {
            result.RefIDsPinsOutput = new int[0];
            result.UIdsPinsOutput = new int[0];
            switch (result.Pin.Direction)
            {
                case PinDirection.INOUT:
                {
                    int refId;
                    int uId;
                    GetRefIdUidFFromInputPins(result.Owner.Inputs, out refId, out uId);
                    // Only a positive ref id is recorded, as one-element output arrays; otherwise
                    // the arrays stay empty.
                    if (refId > 0)
                    {
                        var refIdOutput = new List<int> {refId};
                        var uIdOutput = new List<int> {uId};

                        result.RefIDsPinsOutput = refIdOutput.ToArray();
                        result.UIdsPinsOutput = uIdOutput.ToArray();
                    }
                }
                    break;
                case PinDirection.OUT:
                {
                    // An invalid instance operand is treated like a missing one by forcing its ref
                    // id to 0.
                    int refId = result.Owner.Instance.Operand.RefId;
                    if (!result.Owner.Instance.Operand.IsValid)
                        refId = 0;

                    if (refId > 0)
                    {
                        IIdent srcident = IdentManager.Get(refId);

                        TypeClass srcClass = IdentInfo.TypeFromIdent(srcident);
                        // The type is narrowed only when the instance ident's type class is among
                        // the classes TransformIECTypes gives for the current possible types and
                        // the ident is valid.
                        if (IdentInfo.TransformIECTypes(result.PossibleTypes).Contains(srcClass)
                            && srcident.IsValid())
                        {
                            TypeClass selectedType =
                                IdentInfo.ResolveTypeForIECCounterTimer(srcClass);
                            result.SetPossibleTypes(new[] {GetSplType(IdentInfo.IecTimerCounterTypeRid(selectedType), selectedType, selectedType.ToString())});
                        }
                    }
                }
                    break;
            }
        }

        private void GetRefIdUidFFromInputPins(IFLGPin[] inputs, out int refId, out int uId)
        {
            SyntaxCheckForPossiblePinTypes.GetRefIdUidFFromInputPins(inputs, out refId, out uId);
        }

        /// <summary>
        /// Resolves a pin of a move box. It first decides which side's pins to read and whether the
        /// checked pin is the master. A master collects the other connected operands into the
        /// output id arrays so they can be constrained. A non-master takes its types from the first
        /// connected operand among the first two pins read.
        /// </summary>
        protected override void GetExpectedDatatypeFromMove(PossiblePinTypesResult result)
        {
            int actualUid = result.CheckPin.Operand.Pin.UId;
            result.ResetPossibleTypes();
            result.RefIDsPinsOutput = new int[0];
            result.UIdsPinsOutput = new int[0];
            result.PinNavItem = null;
            result.PinBlockBL = null;
            result.ExpectedType = TypeClass.UNDEF;
            result.OriginalPinType = GetSplTypeForUndef();

            IFLGPin[] pins;
            PinDirection direction;
            var refIdsList = new List<int>();
            var uIdsList = new List<int>();
            bool multipleMasterPins = false;

            result.IsMultipleOutputMove = false;

            // The exception rule picks the side: AC and ANY_MOVE read the inputs for output and
            // input pins alike, while other rules read the outputs. direction records the pin
            // direction for which the master collection below is allowed.
            switch (result.Pin.Direction)
            {
                case PinDirection.OUT:
                    if (result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_AC ||
                        result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY_MOVE)
                    {
                        // This is true only when the first Input-specified pin among the owner's
                        // inputs is the checked pin and has index 0 or 1; only then are all pins
                        // of the owner read.
                        multipleMasterPins =
                            CheckForMasterPinOnMove(result.Owner.Inputs, actualUid, PinSpecifiers.Input);
                        direction = PinDirection.OUT;

                        if (multipleMasterPins)
                        {
                            pins = GetAllPinsFromOwner(result);
                        }
                        else
                        {
                            pins = result.Owner.Inputs;
                        }
                    }
                    else
                    {
                        direction = PinDirection.IN;
                        pins = result.Owner.Outputs;
                    }

                    break;
                case PinDirection.IN:
                    if (result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_AC ||
                        result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY_MOVE)
                    {
                        pins = result.Owner.Inputs;
                        direction = PinDirection.OUT;
                    }
                    else
                    {
                        multipleMasterPins =
                            CheckForMasterPinOnMove(result.Owner.Outputs, actualUid, PinSpecifiers.Output);
                        direction = PinDirection.IN;
                        if (multipleMasterPins)
                        {
                            pins = GetAllPinsFromOwner(result);
                        }
                        else
                        {
                            pins = result.Owner.Outputs;
                        }
                    }

                    break;
                default:
                    // Pins with other directions, such as INOUT, return with the reset result.
                    return;
            }

            if (pins == null)
            {
                return;
            }

            // More than two output pins mark a move with several outputs: three outputs give true,
            // two give false.
            result.IsMultipleOutputMove = result.Owner.Outputs.Length > 2;

            for (int i = 0; i < pins.Length; i++)
            {
                // Only data pins (Input or Output specifier) that are connected to an operand with
                // a positive ref id are considered.
                if (pins[i].Specifier == PinSpecifiers.Input || pins[i].Specifier == PinSpecifiers.Output)
                {
                    if (pins[i].Operand != null)
                    {
                        if (pins[i].Operand.RefId > 0)
                        {
                            if (result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_AC &&
                                pins[i].Specifier == PinSpecifiers.Input)
                            {
                                // Under the AC rule the ident of a connected input is kept on the
                                // result for later checks.
                                result.InIdentMove = IdentManager.Get(pins[i].Operand.RefId);
                            }

                            // In master mode every other pin whose ident still exists is recorded
                            // as one to constrain, and the loop goes on through all pins.
                            if (result.Pin.Direction == direction && multipleMasterPins)
                            {
                                if (pins[i].UId != actualUid && IdentManager.Get(pins[i].Operand.RefId) != null)
                                {
                                    refIdsList.Add(pins[i].Operand.RefId);
                                    uIdsList.Add(pins[i].Operand.UId);
                                }
                            }
                            else if (i <= 1)
                            {
                                // In the other mode only pins at index 0 or 1 count, and the break
                                // after the first one means a single operand decides the types;
                                // pins at index 2 or higher are never read here.
                                IIdent srcident = IdentManager.Get(pins[i].Operand.RefId);
                                CheckIdentTypeForExpectedType(srcident, pins[i].Operand.IsValid, result,
                                    result.IsPlusTarget, ref refIdsList);

                                // A source that is a reference access also accepts Variant, added
                                // after its own type.
                                if (result.PossibleTypes.Length > 0 && IdentInfo.IsRefToAccess(srcident))
                                {
                                    result.AddPossibleType(GetSplTypeNoRid(TypeClass.VARIANT,
                                        "Variant"));
                                }

                                // If the type check recorded exactly one ref id (a constant), it
                                // is paired with this operand's uid. If nothing resolved, this
                                // operand itself is recorded so that it can be typed from the
                                // other side.
                                if (refIdsList.Count == 1)
                                {
                                    uIdsList.Add(pins[i].Operand.UId);
                                }
                                else if (result.PossibleTypes.Length == 0)
                                {
                                    refIdsList.Add(pins[i].Operand.RefId);
                                    uIdsList.Add(pins[i].Operand.UId);
                                }

                                // A data block source keeps Block_DB as the original pin type.
                                if (srcident is IDBBlock)
                                    result.OriginalPinType = GetSplTypeNoRid(TypeClass.DB,
                                        "Block_DB");
                                break;
                            }
                        }
                    }
                }
            }

            result.RefIDsPinsOutput = refIdsList.ToArray();
            result.UIdsPinsOutput = uIdsList.ToArray();

            // When no type resolved, the expected type is taken from the first valid operand on
            // any other data pin of the owner whose ident exists.
            if (result.PossibleTypes.Length == 0)
            {
                foreach (IFLGPin outputPin in GetAllPinsFromOwner(result))
                {
                    if ((outputPin.Specifier == PinSpecifiers.Input || outputPin.Specifier == PinSpecifiers.Output) &&
                        outputPin.Operand != null && outputPin.Operand.RefId > 0 &&
                        outputPin.Operand.IsValid && outputPin.UId != actualUid)
                    {
                        IIdent srcident = IdentManager.Get(outputPin.Operand.RefId);
                        if (srcident != null)
                        {
                            result.ExpectedType = IdentInfo.TypeFromIdentForSyntaxCheck(srcident, result.IsPlusTarget,
                                result.GateException);
                            break;
                        }
                    }
                }
            }

            // Only a single possible type fixes the expected type; several leave it at the
            // fallback value or at UNDEF.
            if (result.PossibleTypes.Length == 1)
            {
                result.ExpectedType = result.PossibleTypes[0].TypeClass;
            }
        }

        private IFLGPin[] GetAllPinsFromOwner(PossiblePinTypesResult result)
        {
            return SyntaxCheckForPossiblePinTypes.GetAllPinsFromOwner(result.Owner);
        }

        /// <summary>
        /// Resolves a compare box pin using IN1 as the master. When the checked pin is IN1, every
        /// other connected input is recorded in the output id arrays. Otherwise the types come from
        /// the operand wired to the input named IN1. For example, checking IN2 with IN1 wired to an
        /// Int tag gives Int.
        /// </summary>
        protected override void GetExpectedDatatypeFromCompareBox(PossiblePinTypesResult result)
        {
            IFLGPin[] lArrPins;
            int firstValidInput;
            var refIdsList = new List<int>();
            var uIdsList = new List<int>();
            result.RefIDsPinsOutput = new int[0];
            result.UIdsPinsOutput = new int[0];
            result.PinNavItem = null;
            result.PinBlockBL = null;
            result.ExpectedType = TypeClass.UNDEF;

            lArrPins = result.Owner.Inputs;
            // A box without inputs returns with the reset result.
            if (lArrPins == null || lArrPins.Length == 0)
            {
                return;
            }

            // master compares the checked pin's id with IN1 (name and number); firstValidInput is
            // the uid of the pin named "IN1", ignoring case, or -1 when there is none.
            bool master = ResolveMasterPin(PinNames.IN, 1, "IN1", result.Pin, lArrPins, out firstValidInput);

            for (int i = 0; i < lArrPins.Length; i++)
            {
                if (lArrPins[i].Specifier == PinSpecifiers.Input || lArrPins[i].Specifier == PinSpecifiers.Output)
                {
                    if (lArrPins[i].Operand != null)
                    {
                        if (lArrPins[i].Operand.RefId > 0)
                        {
                            // The checked pin is recognised here through ActualUid, which the
                            // public GetPinType computed from the operand, rather than through the
                            // pin description.
                            if (master && lArrPins[i].UId != result.ActualUid)
                            {
                                if (IdentManager.Get(lArrPins[i].Operand.RefId) != null)
                                {
                                    refIdsList.Add(lArrPins[i].Operand.RefId);
                                    uIdsList.Add(lArrPins[i].Operand.UId);
                                }
                            }
                            else if (!master && lArrPins[i].UId == firstValidInput)
                            {
                                IIdent srcident = IdentManager.Get(lArrPins[i].Operand.RefId);

                                CheckIdentTypeForExpectedType(srcident, lArrPins[i].Operand.IsValid, result,
                                    result.IsPlusTarget, ref refIdsList);
                            }
                        }
                    }
                }
            }

            result.RefIDsPinsOutput = refIdsList.ToArray();
            result.UIdsPinsOutput = uIdsList.ToArray();
        }

        private bool GetExpectedDatatypeFromBox(PossiblePinTypesResult result)
        {
            result.PinBlockBL = null;
            bool output = false;
            result.RefIDsPinsOutput = new int[0];
            result.UIdsPinsOutput = new int[0];
            result.ExpectedType = TypeClass.UNDEF;
            result.PinNavItem = null;

            if (result.PossibleTypes.Length <= 0) return false;

            IFLGPin[] lArrPins;
            string tname;
            TypeClass tclass = DetermineSimpleTypeFromString(result.CheckPin.Operand.Pin.DataType, out tname);

            switch (result.Pin.Section)
            {
                case Section.O:
                    lArrPins = result.Owner.Outputs;
                    output = true;
                    break;
                case Section.I:
                    lArrPins = result.Owner.Inputs;
                    break;
                default:
                    return false;
            }

            for (int i = 0; i < lArrPins.Length; i++)
            {
                if (DetermineSimpleTypeFromString(lArrPins[i].DataType, out tname) == tclass)
                {
                    if (output)
                    {
                        // An unconnected output stops the scan and leaves the output arrays empty.
                        if (lArrPins[i].Operand.RefId <= 0) break;
                        result.RefIDsPinsOutput = new int[1];
                        result.RefIDsPinsOutput.SetValue(lArrPins[i].Operand.RefId, 0);
                        result.UIdsPinsOutput = new int[1];
                        result.UIdsPinsOutput.SetValue(lArrPins[i].Operand.UId, 0);

                        // The operand ids are recorded even for an invalid operand, but the
                        // expected type is derived only from a valid one.
                        if (!lArrPins[i].Operand.IsValid) break;
                        IIdent srcident = IdentManager.Get(lArrPins[i].Operand.RefId);
                        result.ExpectedType = IdentInfo.TypeFromIdentForSyntaxCheck(srcident,
                            result.IsPlusTarget, result.GateException);
                    }
                    else
                    {
                        if (lArrPins[i].Operand.RefId <= 0 ||
                            !lArrPins[i].Operand.IsValid) break;
                        IIdent srcident = IdentManager.Get(lArrPins[i].Operand.RefId);
                        // The list is a throwaway, so any constant ref id the check would record
                        // is dropped for input pins.
                        var refIdsList = new List<int>();
                        CheckIdentTypeForExpectedType(srcident, lArrPins[i].Operand.IsValid, result,
                            result.IsPlusTarget, ref refIdsList);
                    }

                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the move pin on P_Max/P_Mix block. Only the input with the lower index is the master pin. If multiple pins get modified, only the Input one is interesting for the masterpin.
        /// </summary>
        private static bool CheckForMasterPinOnMove(IFLGPin[] pins, int uidActualPin, PinSpecifiers pinSpecifiers)
        {
            for (var i = 0; i < pins.Length; i++)
            {
                if (pins[i].Specifier == pinSpecifiers)
                {
                    // Only the first pin with the given specifier is examined, because the loop
                    // returns right after it. For pins [EN, IN, IN2] with specifiers [Enable,
                    // Input, Input], checking IN gives true (index 1) and checking IN2 gives
                    // false.
                    var master = pins[i].UId == uidActualPin && i <= 1;

                    return master;
                }
            }

            return false;
        }

        /// <summary>
        /// Derives the possible types of the checked pin from a source ident. The steps are: string
        /// constants are adjusted, DB_ANY data blocks are handled and the method returns, a plain
        /// type from the ident's class is set, and under the block-parameter exception rules the
        /// result is refined per class. The rid of any constant is appended to refIDsList.
        /// </summary>
        private void CheckIdentTypeForExpectedType(IIdent srcIdent, bool isOperandValid,
            PossiblePinTypesResult result, bool isPlusTarget, ref List<int> refIDsList)
        {
            result.PinTypeName = "";
            result.PinBlockBL = null;
            var tclass = IdentInfo.TypeFromIdentForSyntaxCheck(srcIdent, isPlusTarget, result.GateException);
            var tname = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(srcIdent, null);

            // A named global string constant, not a literal, is retyped from its value: moves use
            // ConvertStringTypeForMove, and the ANY_MOVE rule uses ConvertStringTypeForSMove.
            if (isOperandValid && result.GateException != GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY_MOVE &&
                srcIdent is IConstant &&
                IdentInfo.IsStringType(tclass))
            {
                if (srcIdent.Scope == OperandScope.Global &&
                    (((IConstant) srcIdent).ConstantValue.ConstantFormatFlags &
                     ConstantFormatFlags.Literal) == 0)
                {
                    tclass = IdentInfo.ConvertStringTypeForMove(((IConstant) srcIdent).ConstantValue);
                    tname = tclass.AsString();
                }
            }
            else if (isOperandValid &&
                     result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_ANY_MOVE &&
                     srcIdent is IConstant &&
                     IdentInfo.IsStringType(tclass))
            {
                if (srcIdent.Scope == OperandScope.Global &&
                    (((IConstant) srcIdent).ConstantValue.ConstantFormatFlags &
                     ConstantFormatFlags.Literal) == 0)
                {
                    tclass = IdentInfo.ConvertStringTypeForSMove(((IConstant) srcIdent).ConstantValue);
                    tname = tclass.AsString();
                }
            }

            // A valid DB_ANY data block that is not a library instance DB is typed with its own
            // rid and name. Unequal remanence settings clear the flag on the result, and a global
            // DB with an interface member also accepts Struct. This branch returns and skips every
            // later step.
            if (isOperandValid && srcIdent is IDBBlockInternal != false &&
                ((IDBBlock) (IDBBlockInternal) srcIdent).TypeOfDB !=
                DatablockType.INSTANCE_DB_LIBRARY && tclass == TypeClass.DB_ANY)
            {
                int dbRid;

                // default setting
                tname = GetTypeNameFromIdent(srcIdent, out dbRid);
                result.SetPossibleTypes(new[] {GetSplType(dbRid, tclass, tname)});

                if (!CheckOptimizedDBRemanenceValueSettingsAreEqual(srcIdent))
                {
                    result.DBRemanenceValuesAreAllEqual = false;
                }

                if (((IDBBlock) (IDBBlockInternal) srcIdent).TypeOfDB ==
                    DatablockType.GLOBAL_DB)
                {
                    result.PinNavItem =
                        GetUDTStructTypeInfoFromIdent(srcIdent, isPlusTarget);
                    if (result.PinNavItem != null)
                        result.SetPossibleTypes(new[]
                            {GetSplType(dbRid, tclass, tname), GetSplTypeNoRid(TypeClass.STRUCT, "Struct")});
                }

                return;
            }

            // A valid, defined class gives one type, using the low-word rid for the class and the
            // ident's name.
            if (isOperandValid && tclass != 0 && tclass != TypeClass.UNDEF)
            {
                int rid = IdentInfo.SimpleTypeToLowWordRid(tclass);
                // A named global constant resolved as LReal offers Real first and LReal second, so
                // Real becomes the preferred type.
                if (tclass == TypeClass.LREAL && srcIdent is IConstant &&
                    ((((IConstant) srcIdent).FormatFlags & ConstantFormatFlags.Literal) == 0
                     && srcIdent.Scope == OperandScope.Global))
                {
                    result.SetPossibleTypes(new[]
                    {
                        GetSplType(IdentInfo.SimpleTypeToLowWordRid(TypeClass.REAL), TypeClass.REAL,
                            "Real"),
                        GetSplType(rid, tclass, tname)
                    });
                }
                else if (result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_AC &&
                         (srcIdent is ISimpleAccess || srcIdent is IInterfaceAccess) &&
                         (tclass == TypeClass.NVARIANT || tclass == TypeClass.NDTL))
                {
                    // Variant and DTL accesses under the AC rule get the types they can move to,
                    // with the strict list when IEC type checking is active in FLG and the
                    // weak-type-check list otherwise.
                    if (IecTypecheckInFLG)
                        result.SetPossibleTypes(
                            IdentInfoForSyntaxCheck.GetTypesPossibleToMove(GetSplType(rid, tclass, tclass.ToString()),
                                isPlusTarget));
                    else
                        result.SetPossibleTypes(
                            IdentInfoForSyntaxCheck.GetTypesPossibleToWeakTypeCheck(
                                GetSplType(rid, tclass, tclass.ToString()), isPlusTarget, true, result.Pin.Dir, null,
                                Parent));
                }
                else
                {
                    result.SetPossibleTypes(new[] {GetSplType(rid, tclass, tname)});
                }
            }

            // The refinements below apply only to valid operands under the AC, POUSAGE or BOX
            // exception rules.
            if (isOperandValid)
            {
                // Checking block parameter
                if (result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_AC ||
                    result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE ||
                    result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_BOX)
                {
                    // If a constant is in the in box of a ENO-box.
                    if (srcIdent is IConstant)
                    {
                        // A constant of type VOID clears the types; any other constant is recorded
                        // so that the caller knows a constant drives this pin.
                        if (tclass == TypeClass.VOID)
                        {
                            result.ResetPossibleTypes();
                        }
                        else
                        {
                            refIDsList.Add(srcIdent.RefId);
                        }
                    }

                    // Instance and global data blocks are typed by their own name and rid. The
                    // exception is an FB instance DB under the AC rule, which clears the types. FB
                    // instance DBs also supply their block logic.
                    if ((tclass == TypeClass.DB || tclass == TypeClass.DB_ANY ||
                         tclass == TypeClass.FB_INST) && srcIdent is IDBBlock)
                    {
                        var typeOfDB = ((IDBBlock) (IDBBlockInternal) srcIdent).TypeOfDB;
                        if (typeOfDB == DatablockType.INSTANCE_DB_LIBRARY ||
                            typeOfDB == DatablockType.INSTANCE_DB_SFB ||
                            typeOfDB == DatablockType.INSTANCE_DB_FB ||
                            typeOfDB == DatablockType.GLOBAL_DB)
                        {
                            if (typeOfDB == DatablockType.INSTANCE_DB_FB &&
                                result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_AC)
                            {
                                result.ResetPossibleTypes();
                            }
                            else
                            {
                                int rid;
                                TypeClass tclassTemp = tclass;
                                result.PinTypeName = GetTypeNameFromIdent(srcIdent, out rid);
                                result.SetPossibleTypes(new[]
                                    {GetSplType(rid, tclassTemp, result.PinTypeName)});

                                if (typeOfDB == DatablockType.INSTANCE_DB_FB)
                                    result.PinBlockBL = IdentInfo.GetFBTCoreObjectFromIdent(srcIdent);
                            }
                        }
                    }
                    else if (tclass == TypeClass.ARRAY)
                    {
                        // If the array info can't be read, the method stops here and keeps
                        // whatever types are already set.
                        if (!GetArrayTypeInfoFromIdent(srcIdent, out IMemberContainer navItem,
                            out bool isTypeOfAnyAbstract)) return;

                        // CheckArraysSubTypeOnMove reads result.PinNavItem, so the array item is
                        // put there for the check, and the old value is restored when the check
                        // fails.
                        var oldPinNavItem = result.PinNavItem;
                        result.PinNavItem = navItem;
                        if (!CheckArraysSubTypeOnMove(result))
                        {
                            result.PinNavItem = oldPinNavItem;
                            return;
                        }

                        result.PinNavItem = navItem;
                        if (result.PinNavItem != null)
                        {
                            // A reference operand keeps the name found earlier; other sources
                            // rebuild the name with the array's navigation item.
                            if (srcIdent is IReferenceOperand)
                            {
                                result.SetPossibleTypes(new[] {GetSplTypeNoRid(tclass, tname)});
                            }
                            else
                            {
                                tname = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(srcIdent, result.PinNavItem);
                                result.SetPossibleTypes(new[] {GetSplTypeNoRid(tclass, tname)});
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else if (tclass == TypeClass.UDT || tclass == TypeClass.SDT)
                    {
                        int rid;
                        result.PinTypeName = GetTypeNameFromIdent(srcIdent, out rid);
                        result.SetPossibleTypes(new[]
                            {GetSplType(rid, tclass, result.PinTypeName)});
                    }
                    else if (IdentInfo.IsUserType(tclass))
                    {
                        // Other user types prefer the software type of their interface member;
                        // without one they fall back to a type named after the ident, with no rid.
                        result.PinNavItem = GetUDTStructTypeInfoFromIdent(srcIdent, isPlusTarget);

                        if (result.PinNavItem != null)
                            result.SetPossibleTypes(new[]
                                {IdentInfo.GetOperandSoftwareTypeFromNavigatorBase(result.PinNavItem)});
                        else
                        {
                            int rid;
                            result.PinTypeName = GetTypeNameFromIdent(srcIdent, out rid);
                            result.SetPossibleTypes(new[]
                                {GetSplTypeNoRid(tclass, result.PinTypeName)});
                        }
                    }
                    else if (tclass == TypeClass.FB_INST || tclass == TypeClass.SFB_INST ||
                             tclass == TypeClass.FBT)
                    {
                        // A plain FB or SFB instance also supplies its block logic; a
                        // multi-instance access only gets its type.
                        if (!(srcIdent is IMultInstAccess))
                        {
                            int rid;
                            result.PinTypeName = GetTypeNameFromIdent(srcIdent, out rid);
                            result.SetPossibleTypes(new[]
                                {GetSplType(rid, tclass, result.PinTypeName)});
                            result.PinBlockBL = IdentInfo.GetFBTCoreObjectFromIdent(srcIdent);
                        }
                        else
                        {
                            int rid;
                            result.PinTypeName = GetTypeNameFromIdent(srcIdent, out rid);
                            result.SetPossibleTypes(new[]
                                {GetSplType(rid, tclass, result.PinTypeName)});
                        }
                    }

                    // On plus targets a data block source that has no DB_ANY among its types gets
                    // DB_ANY appended; other targets never get it.
                    if (srcIdent is IDBBlock)
                    {
                        bool noDBANYforActual = true;

                        for (int i = 0; i < result.PossibleTypes.Length; i++)
                            if (result.PossibleTypes[i].TypeClass ==
                                TypeClass.DB_ANY)
                            {
                                noDBANYforActual = false;
                                break;
                            }

                        if (!isPlusTarget)
                            noDBANYforActual = false;
                        if (noDBANYforActual)
                        {
                            result.AddPossibleType(GetSplTypeNoRid(TypeClass.DB_ANY,
                                "DB_ANY"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes two separate checks: whether the checked pin's id has the given name and number,
        /// and which pin on the owner carries the given display name (ignoring case). The out uid
        /// is that pin's UId, or -1 when no pin has the name.
        /// </summary>
        private static bool ResolveMasterPin(PinNames masterPinNames,
            int masterPinNumber, string masterPinName, IFLDPinInstance pin, IFLGPin[] pinsOnOwner,
            out int uidMasterPin)
        {
            bool masterPin = false;
            uidMasterPin = -1;

            if (pin.UId.Name == masterPinNames && pin.UId.PinNumber == masterPinNumber)
            {
                masterPin = true;
            }

            for (var i = 0; i < pinsOnOwner.Length; i++)
            {
                if (pinsOnOwner[i].Name.Equals(masterPinName, StringComparison.InvariantCultureIgnoreCase))
                {
                    uidMasterPin = pinsOnOwner[i].UId;
                    break;
                }
            }

            return masterPin;
        }

        private TypeClass DetermineSimpleTypeFromString(string typeString, out string typeNameString)
        {
            // A null or empty string gives UNDEF named "Undef" without asking the PLC.
            if (String.IsNullOrEmpty(typeString))
            {
                typeNameString = "Undef";
                return TypeClass.UNDEF;
            }

            // Any other string is resolved by the PLC, and its class and name are passed back
            // unchanged.
            ISplSwType typeDescription = Parent.PLC.ResolveType(typeString);
            typeNameString = typeDescription.Name;
            return typeDescription.TypeClass;
        }

        /// <summary>
        /// Finds the interface member that describes a structured source. Storage idents are passed
        /// to the helper. On plus targets, global DBs and SFB instance DBs use their P_AUX section
        /// child. Everything else gives null.
        /// </summary>
        private IMemberContainer GetUDTStructTypeInfoFromIdent(IIdent ident, bool isPlusTarget)
        {
            if (ident is ISimaticStorage)
            {
                return GetInterfaceMember(ident);
            }

            if (isPlusTarget && ident is IDBBlockInternal)
            {
                var dbType = ((IDBBlock) (IDBBlockInternal) ident).TypeOfDB;
                if (dbType == DatablockType.GLOBAL_DB || dbType == DatablockType.INSTANCE_DB_SFB)
                {
                    IMember member =
                        ((ITypeOperand) (IDBBlock) (IDBBlockInternal) ident).GetMemberDataView()
                        ?.Children.GetBySection(Section.P_AUX);
                    if (member != null)
                        return member;
                }
            }

            return null;
        }

        private IMemberContainer GetInterfaceMember(IIdent ident)
        {
            return SyntaxCheckForPossiblePinTypes.GetInterfaceMember(ident);
        }


        private bool IsDynamicBox(PossiblePinTypesResult result)
        {
            int temp;
            return IsDynamicBox(result, out temp);
        }

        /// <summary>
        /// The out value is the master ref id found by the helper; DetermineCallBox treats -1 as no
        /// master.
        /// </summary>
        private bool IsDynamicBox(PossiblePinTypesResult result, out int refId)
        {
            return SyntaxCheckForPossiblePinTypes.IsDynamicBox(result.Owner, out refId);
        }

        /// <summary>
        /// BlockType is always replaced by the class the helper reports, while the possible types
        /// are replaced only when usePossibleTypes is true.
        /// </summary>
        private void DetermineInstanceOnPolymorphicBox(PossiblePinTypesResult result, bool usePossibleTypes)
        {
            var splSwTypes =
                SyntaxCheckForPossiblePinTypes.DetermineInstanceOnPolymorphicBox(result.Owner, result.IsPlusTarget,
                    out var typeClass);
            if (usePossibleTypes) result.SetPossibleTypes(splSwTypes);

            result.BlockType = typeClass;
        }

        protected override void DetermineS_Move(PossiblePinTypesResult result)
        {
            // An LREF gate is resolved without its gate, like other library boxes; every other
            // S_MOVE goes to the base class.
            if (result.Gate is IFLDLREFGate)
            {
                ResolveBoxWithoutGate(result);
            }
            else
            {
                base.DetermineS_Move(result);
            }
        }

        /// <summary>
        /// Adjusts around the base resolution. Before it, a dynamic box pin with a name is marked
        /// POUSAGE for call-like gates (except Boolean outputs), and its block type is filled if it
        /// is missing. After it, a box with a known block type on a target other than plus turns
        /// off implicit conversion and is forced to POUSAGE.
        /// </summary>
        protected override void GetPinType(PossiblePinTypesResult result)
        {
            if (IsDynamicBox(result) && result.CheckPin.Operand.Pin.Name != null)
            {
                if (result.GateException == GateCheckExceptionRule.GateOk)
                    if (GateIsNullOrLREFCallBox(result)
                        || result.Gate.Type == GateTypeInternal.PolymorphicCallBoxGate)
                        if (result.CheckPin.Operand.Pin.Specifier != PinSpecifiers.BOOL_OUT)
                            result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE;

                if (result.BlockType == TypeClass.UNDEF) DetermineInstanceOnPolymorphicBox(result, false);
            }


            base.GetPinType(result);

            if (!result.IsPlusTarget && result.BlockType != TypeClass.UNDEF)
                if (result.GateException == GateCheckExceptionRule.GateOk ||
                    result.GateException == GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE)
                {
                    result.IsImplicitConversionSupported = false;
                    result.IsImplicitConversionErrorPossibleSupported = false;
                    result.GateException = GateCheckExceptionRule.RESOLVE_POLYMORPHIC_POUSAGE;
                }
        }

        /// <summary>
        /// Requires CallParameterNumber to have a value, which the only caller checks. The
        /// parameter at that 1-based position is used when its name matches the pin, ignoring case;
        /// otherwise the first parameter with the pin's name is taken, or null. For example,
        /// position 2 with pin "Count" checks entry 1 and, if it is named "Reset", searches all
        /// entries for "Count".
        /// </summary>
        private static IBlockParameterInfo GetBlockParameterInfo(PossiblePinTypesResult result)
        {
            IBlockParameterInfo blockParameterInfo = null;
            if (result.BlockInterfaceInfo != null)
            {
                blockParameterInfo = result.BlockInterfaceInfo.BlockParameterInfos[result.CallParameterNumber.Value - 1];
                string parameterName = result.CheckPin.Operand.Pin.Name;
                if (!String.Equals(parameterName, blockParameterInfo.Name,
                    StringComparison.InvariantCultureIgnoreCase))
                    blockParameterInfo = result.BlockInterfaceInfo.BlockParameterInfos.FirstOrDefault(info =>
                        String.Equals(parameterName, info.Name, StringComparison.InvariantCultureIgnoreCase));
            }

            return blockParameterInfo;
        }

        /// <summary>
        /// Takes the pin from the gate family; with library info it is wrapped as an LREFPin typed
        /// for this box location, and otherwise it is copied into a plain Pin.
        /// </summary>
        private void FindPinFromFamily(PossiblePinTypesResult result)
        {
            if (result.Gate != null)
            {
                var pinInstance = GetPinFromFamily(result);

                if (pinInstance != null)
                {
                    var libraryParameterInfo = GetLibraryParameterInfo(result);
                    IFLDPinInstance pin;
                    if (libraryParameterInfo == null)
                        pin = new Pin(pinInstance);
                    else
                        pin = new LREFPin(pinInstance, libraryParameterInfo, result.Instruction)
                            .SetType(result.SupportRefId, result.Owner.UId);

                    result.Pin = pin;
                }
            }
        }

        private static IFLDPinInstance GetPinFromFamily(PossiblePinTypesResult result)
        {
            IFLDPinInstance pin = null;

            string piName = result.CheckPin.Operand.Pin.Name;
            IFLDPartConnectionInternalUId pid = null;

            // The "val" pin of a Range family is skipped: pid stays null, so no family pin is
            // returned.
            if (result.Gate.Family.Type != FamilyType.Range ||
                !String.Equals(piName, "val", StringComparison.InvariantCultureIgnoreCase))
            {
                string s = result.Gate.ConvertXmlPiname(piName);
                pid = PinID.FromString(s);
            }

            if (pid != null)
            {
                IFLDGate activeGate = result.Gate;
                // An LREF gate takes its pins from the inner gate's family.
                if (result.Gate is IFLDLREFGate lrefGate) activeGate = lrefGate.InnerGate;


                // find pin 
                foreach (KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> item in activeGate.Family.GetPins(result.TargetType))
                {
                    // The first item that passes either test wins, so an earlier pin with the same
                    // name and a template cardinality is taken before a later exact match.
                    if (item.Key.CompareTo(pid) == 0)
                    {
                        pin = item.Value;
                        break;
                    }
                    if (item.Key.Name == pid.Name && !String.IsNullOrWhiteSpace(item.Value.TemplateReferenceCardinality))
                    {
                        pin = item.Value;
                        break;
                    }
                }


                // fallback name only compare... e.g. for Pin12 other X1 
                if (pin == null)
                {
                    foreach (KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> item in activeGate.Family.GetPins(result.TargetType)
                        .Where(a => a.Key.Name == pid.Name))
                    {
                        pin = item.Value;
                        break;
                    }
                }

                // The connection id published is the requested pid, not the key of the matched
                // family pin.
                if (pin != null)
                    result.FldConnectionUId = pid;
            }

            return pin;
        }


        private static int? GetCallParameterNumber(PossiblePinTypesResult result)
        {
            // Only call-reference owners have a parameter index; -1 becomes null, and other owners
            // give null, which GetValueOrDefault reads as 0 and so leaves unchanged.
            int? index = (result.Owner as IFLGCallReference)?.GetPinIndex(result.CheckPin.Operand.Pin);
            if (index.GetValueOrDefault() == -1)
            {
                index = null;
            }

            return index;
        }

        private static bool GateIsNullOrLREFCallBox(PossiblePinTypesResult result)
        {
            // S_MOVE, matched ignoring case, never counts, whatever its gate.
            if (String.Equals(result.Owner.GateName, "S_MOVE", StringComparison.InvariantCultureIgnoreCase))
                return false;

            // Since && binds tighter than ||, this is true for a missing gate, or for an LREF gate
            // whose family is a call box.
            return result.Gate == null || result.Gate is IFLDLREFGate
                                      && result.Gate.Family.Type == FamilyType.CallBox;
        }

        /// <summary>
        /// Picks the gate description for the box. With an instruction, the LREF gate is built from
        /// the instruction name and its code generation type, with both math flags taken from the
        /// presence of EN and ENO; the out state is not used. Without one, or when that gives null,
        /// the gate library is searched by the owner's gate name.
        /// </summary>
        private static void FindGateInstance(PossiblePinTypesResult result)
        {
            IFLDGateLib gateLib = GateLib.Instance;
            IInstruction instruction = result.Instruction;
            if (instruction != null)
            {
                TypeOfCodeGeneration typeOfCodeGeneration =
                    instruction.GetTypeOfCodeGeneration2(result.SupportRefId, result.Owner.UId, "Siemens.Simatic.IECPL");

                bool mathRTEs = IsBoxWithENENO(result);
                result.Gate = PolymorphicPart.GetLREFGate(instruction.Name, gateLib, typeOfCodeGeneration,
                    mathRTEs, mathRTEs, out var state);
            }

            if (result.Gate == null)
            {
                result.Gate = gateLib.Get(result.Owner.GateName);
            }
        }

        private static PinDirection GetPinDirectionFromSection(Section section)
        {
            // Static section pins are treated as inputs; sections not listed have no direction.
            switch (section)
            {
                case Section.O:
                    return PinDirection.OUT;
                case Section.I:
                case Section.Static:
                    return PinDirection.IN;
                case Section.Return:
                    return PinDirection.RETURN;
                default:
                    return PinDirection.UNDEF;
            }
        }

        /// <summary>
        /// Returns the first library parameter of the instruction whose name matches the pin's raw
        /// name or its name, ignoring case, or null when the instruction has none.
        /// </summary>
        private ILibraryParameterInfo GetLibraryParameterInfo(PossiblePinTypesResult result)
        {
            IInstruction instruction = result.Instruction;
            ILibraryParameterInfo libraryParameterInfo = null;
            if (instruction?.LibraryParameterInfo != null)
            {
                string parameterName = result.CheckPin.Operand.Pin.Name;
                string parameterRawName = result.CheckPin.Operand.Pin.RawName;

                foreach (var instLibraryParameterInfo in instruction.LibraryParameterInfo)
                {
                    if (String.Equals(instLibraryParameterInfo.Name, parameterRawName,
                        StringComparison.InvariantCultureIgnoreCase)
                        || String.Equals(instLibraryParameterInfo.Name, parameterName,
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        libraryParameterInfo = instLibraryParameterInfo;
                        break;
                    }
                }
            }

            return libraryParameterInfo;
        }

        /// <summary>
        /// Tries each source of a pin description in order, and every later step runs only while
        /// result.Pin is still null. The order is: the called block's parameter info, a member of
        /// the called type's interface, the "operand" pin of timers and counters, the gate family,
        /// and finally the FLG pin itself.
        /// </summary>
        private void FindPinInstance(PossiblePinTypesResult result)
        {
            if (result.CallParameterNumber.HasValue)
            {
                var pinId = new NumberedPinID(PinNames.NUMBER, result.CallParameterNumber.Value);
                var blockParameterInfo = GetBlockParameterInfo(result);
                if (blockParameterInfo != null)
                {
                    result.Pin = new CREFPin(pinId, true, blockParameterInfo);
                }

                if (result.Pin == null && IsTypeOperandValid(result))
                {
                    IMemberDataView se = result.TypeOperand.GetMemberDataView();
                    if (se != null && !se.IsDisposed)
                    {
                        IMemberContainer member = se.Lookup(new AccessPath { { result.CheckPin.Operand.Pin.Name } })
                            .Member;
                        if (member != null)
                        {
                            if (result.Pin == null)
                            {
                                Pin pin = new Pin(pinId, true);

                                // A pin built from an interface member takes the member's operand
                                // type, or ARRAY for arrays; section and direction are set only
                                // when the container is a member.
                                pin.Type = member.TypeData.OperandType;
                                if (member.TypeData.IsArray)
                                {
                                    pin.Type = TypeClass.ARRAY;
                                }

                                if (member is IMember)
                                {
                                    pin.Section = ((IMember) member).Section;
                                    pin.Dir = GetPinDirectionFromSection(pin.Section);
                                }

                                result.Pin = pin;
                            }
                        }
                    }
                }
            }

            if (result.Pin == null)
            {
                // The "operand" pin (ignoring case) of IEC timers and counters becomes the EN pin
                // id with direction INOUT, which DetermineIecTimer and DetermineIecCounter treat
                // as the instance pin.
                if (result.Gate?.Family?.Type == FamilyType.IecTimer &&
                    String.Equals(result.CheckPin.Operand.Pin.Name, "operand",
                        StringComparison.InvariantCultureIgnoreCase) ||
                    result.Gate?.Family?.Type == FamilyType.IecCounter &&
                    String.Equals(result.CheckPin.Operand.Pin.Name, "operand",
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    result.Pin = new Pin(PinID.Get(PinNames.EN), false) {Dir = PinDirection.INOUT};
                }
                else
                {
                    FindPinFromFamily(result);
                }
            }

            if (result.Pin == null)
            {
                FindPinFromFLGPin(result);
            }
        }

        /// <summary>
        /// Entry point for one checked pin. Referenced operands are fetched with id 0 when absent,
        /// and the as-casts give null when an ident is of another kind. The steps run in a fixed
        /// order because each reads the previous one's output: the parameter number is needed to
        /// find the pin, and the gate is needed to search its family.
        /// </summary>
        public IPossiblePinTypesResult GetPinType(IFlgCheckOperand checkPin, int supportRefId)
        {
            // A call's operand uses its own UId, an enable pin uses the UId of its owning gate,
            // and any other pin uses its operand's UId; a missing operand gives 0.
            int nActualUid =
                checkPin.Operand?.OwningGate?.BaseTypeId == BaseType.Call ? checkPin.Operand?.UId ?? 0 :
                checkPin.Operand?.Pin?.Specifier == PinSpecifiers.Enable ? checkPin.Operand.OwningGate.UId :
                checkPin.Operand?.UId ?? 0;

            PossiblePinTypesResult result = new PossiblePinTypesResult
            {
                CheckPin = checkPin,
                ActualUid = nActualUid,
                SupportRefId = supportRefId,
                IsPlusTarget = ForPossiblePinTypeBase.IsPlusTarget,
                TargetType = ForPossiblePinTypeBase.TargetType,
                Instruction = IdentManager.Get((checkPin.Operand?.OwningGate as IFLGDynamicBox)?.RefId ?? 0) as IInstruction,
                BlockInterfaceInfo = IdentManager.Get((checkPin.Operand?.OwningGate as IFLGCallReference)?.RefId ?? 0) as IBlockInterfaceInfo,
                TypeOperand = IdentManager.Get(checkPin.Operand?.OwningGate?.Operator?.RefId ?? 0) as ITypeOperand
            };
            result.CallParameterNumber = GetCallParameterNumber(result);

            FindGateInstance(result);
            FindPinInstance(result);
            GetPinType(result);

            return result;
        }

        /// <summary>
        /// The original pin type becomes the first other type description of the box that carries
        /// the "length of input equals output" condition; the checked pin's own template name is
        /// excluded.
        /// </summary>
        protected override void SetOriginalTypeInputLenEqualsOutputLen(PossiblePinTypesResult result)
        {
            var allType = result.Owner.Types;
            string thisTypeName = result.LibraryParameterInfo?.TemplateReferenceType;
            result.OriginalPinType = ResolveTypeOnlyArrayOfBool(thisTypeName, (IInstructionInternal) result.Instruction, allType,
                result.SupportRefId, result.Owner.UId, DataTypeConditions.LengthOfInEqualsOut);
        }

        /// <summary>
        /// Descriptions are skipped when their name equals thisTypeName (case-sensitive); a null
        /// name excludes none. A null instruction checks no conditions, so the undefined type is
        /// returned. For example, with descriptions IN and OUT and thisTypeName "IN", the result is
        /// OUT's type if OUT has the condition.
        /// </summary>
        private ISplSwType ResolveTypeOnlyArrayOfBool(string thisTypeName, IInstructionInternal instruction,
            TypeDescription[] allType, int netId, int uidOfBox, DataTypeConditions condition)
        {
            for (int i = 0; i < allType.Length; i++)
            {
                var type = allType[i];
                if (!type.Name.Equals(thisTypeName))
                {
                    if (instruction != null &&
                        instruction.GetDataTypeConditions(netId, uidOfBox, type.Name).Contains(condition))
                    {
                        return type.Type;
                    }
                }
            }

            return GetSplTypeForUndef();
        }
    }
}
