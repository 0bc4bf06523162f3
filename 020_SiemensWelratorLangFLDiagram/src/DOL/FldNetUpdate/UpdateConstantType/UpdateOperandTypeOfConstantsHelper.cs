/*
 * Finds constants wired to pins of parts in an FLD net and replaces them with constants whose type
 * fits those pins, or only checks whether they fit. Candidates flow through a chain of lazy
 * iterator stages: parts are chosen (all parts, a given set, or only Move boxes), the first
 * reference on each connection's wire becomes an IConstantUpdateInfo carrying the filtered
 * possible pin types, then non-constants and global, local and type-qualified constants are
 * dropped, and finally entries whose type already fits, or whose Move target needs no change, are
 * skipped. The three driving methods each run inside a SyntaxCheckAndParserContainer registration
 * and either count mismatches, turn untyped constants into type-qualified ones, or hand each pin
 * type to a caller-supplied delegate that may swap the reference's ident. Because the stages are
 * lazy, pin lists are edited and idents are replaced while the enumeration is still running.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Platform.DOLExternal;
    using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Updates the operand types of constants in an <see cref="IFLDNet"/>.
    /// </summary>
    internal class UpdateOperandTypeOfConstantsHelper : IFLDUpdateOperandTypeOfConstants
    {
        /// <summary>
        /// Set once by the constructor and never null afterwards; the ident manager, error logger
        /// and ident info are all reached through this net's Dependency.
        /// </summary>
        private IFLDNet m_Net;

        /// <summary>
        /// Only reachable through Create; a null net throws ArgumentNullException before any field
        /// is set.
        /// </summary>
        private UpdateOperandTypeOfConstantsHelper(
            IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException(nameof(net));
            }

            this.m_Net = net;
        }

        /// <summary>
        /// These three properties read the dependency again on every access, so they return
        /// whatever the net's Dependency holds at the moment of the call.
        /// </summary>
        private IIdentManager IdentManager { get { return this.Net.Dependency.IdentManager; } }

        private IErrorLogger ErrorLogger { get { return this.m_Net.Dependency.ErrorLogger; } }

        private IIdentInfo IdentInfo { get { return this.Net.Dependency.IdentInfo; } }

        /// <summary>
        /// Tries to replace the reference's constant with one of exactly pinType, either by
        /// reparsing its displayed text or by masking its raw value to the pin width. On success it
        /// reports a change and tells the caller's pin-type loop to stop. On any failure both out
        /// values keep their defaults, so the caller moves on to the next pin type with nothing
        /// changed.
        /// </summary>
        private void CreateConstantWithCorrectType(
            bool keepValueRepresentation,
            IFLDReference reference,
            CrossRefLocation currentXRefLocation,
            TypeClass pinType,
            out bool continueWithNextPinType,
            out bool elementChanged)
        {
            elementChanged = false;
            continueWithNextPinType = true;

            IIdent ident = reference.Ident;
            IIdent resultIdent = null;

            if (keepValueRepresentation)
            {
                // The text is parsed again in the context of the pin type; the parser may return a
                // non-constant or a constant of another type, which the check after the branch
                // rejects.
                string parseString = ident.Display();

                resultIdent = this.Net.ParseIdent(
                    parseString,
                    currentXRefLocation,
                    pinType);
            }
            else
            {
                ulong? constantValue = null;
                // Signed 8, 16 and 32 bit constants are read in their own width, while unsigned,
                // wider and untyped ones are read as the full 64-bit value; BOOL and any type
                // class not listed leave the value null, so no constant is created for them.
                switch (((IOperand)ident).Type.TypeClass)
                {
                    case TypeClass.SINT:
                        constantValue = ((IConstant)ident).ConstantValue.ByteValue;
                        break;
                    case TypeClass.INT:
                        constantValue = ((IConstant)ident).ConstantValue.WordVal;
                        break;
                    case TypeClass.DINT:
                        constantValue = ((IConstant)ident).ConstantValue.DwordVal;
                        break;
                    case TypeClass.UNTYPED_CONSTANT_DATA:
                        constantValue = ((IConstant)ident).ConstantValue.Value64;
                        break;
                    case TypeClass.BYTE:
                    case TypeClass.WORD:
                    case TypeClass.DWORD:
                    case TypeClass.LINT:
                    case TypeClass.ULINT:
                    case TypeClass.USINT:
                    case TypeClass.UINT:
                    case TypeClass.UDINT:
                        constantValue = ((IConstant)ident).ConstantValue.Value64;
                        break;
                    case TypeClass.BOOL:
                        break;
                }

                if (constantValue.HasValue)
                {
                    // The value is cut to the pin's width, e.g. 0x1234 for a BYTE pin becomes
                    // 0x34, and 0x100000001 for a DWORD pin becomes 1; BOOL and every 64-bit or
                    // unlisted pin type keep all bits.
                    switch (pinType)
                    {
                        case TypeClass.BYTE:
                        case TypeClass.USINT:
                        case TypeClass.SINT:
                            constantValue &= 0xFF;
                            break;
                        case TypeClass.WORD:
                        case TypeClass.INT:
                        case TypeClass.UINT:
                            constantValue &= 0xFFFF;
                            break;
                        case TypeClass.DWORD:
                        case TypeClass.DINT:
                        case TypeClass.UDINT:
                            constantValue &= 0xFFFFFFFF;
                            break;
                        case TypeClass.BOOL:
                            break;
                    }

                    // The new constant gets the pin type and the masked value, no value string and
                    // default format flags, so its text form comes from the ident factory.
                    IInitInfo initInfo = this.IdentManager.CreateInitInfo();
                    initInfo.DataType = pinType;
                    initInfo.Value64 = constantValue.Value;

                    resultIdent = this.IdentManager.IdentFactory.CreateConstant(currentXRefLocation, null, initInfo, default(Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags));
                }
            }

            // Success needs both a constant and an exact type-class match with the pin. If the
            // factory handed back the same ident (same RefId), the reference is left as it is;
            // otherwise the old ident's location at this net and UId is deleted before the
            // reference is pointed at the new one, so the old constant no longer records this
            // place.
            if (resultIdent is IConstant && ((IOperand)resultIdent).Type.TypeClass == pinType)
            {
                elementChanged = true;
                continueWithNextPinType = false;
                if (ident.RefId != resultIdent.RefId)
                {
                    ident.DeleteLocation(currentXRefLocation.NetId, currentXRefLocation.UId);
                    ident = null;
                    reference.Ident = resultIdent;
                }
                resultIdent = null;
            }
            else if (resultIdent != null && resultIdent.RefId != ident.RefId)
            {
                // The rejected ident is a different one from the reference's current ident, so its
                // location at this place is removed; when both share a RefId nothing is deleted
                // because the reference still uses that ident.
                resultIdent.DeleteLocation(currentXRefLocation.NetId, currentXRefLocation.UId);
                resultIdent = null;
            }
        }

        /// <summary>
        /// Builds a copy of the constant that carries the TYPE_QUALIFIED flag: format, data type
        /// and value are copied, taking StringVal for STRING and WSTRING and Value64 for every
        /// other type. The location may be null, in which case it is passed to the factory
        /// unchanged.
        /// </summary>
        private IConstant CreateTypeQualifiedConstant(
            IConstant constant,
            CrossRefLocation? xrefLocation)
        {
            IInitInfo ownerInitInfo = constant.ConstantValue;
            IInitInfo newInfo = this.IdentManager.CreateInitInfo();

            newInfo.ConstantFormat = ownerInitInfo.ConstantFormat;
            newInfo.DataType = ownerInitInfo.DataType;

            switch (ownerInitInfo.DataType)
            {
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                    newInfo.StringVal = ownerInitInfo.StringVal;
                    break;
                default:
                    newInfo.Value64 = ownerInitInfo.Value64;
                    break;
            }

            // OR keeps every format flag the old constant had and only adds the type
            // qualification.
            newInfo.ConstantFormatFlags = constant.FormatFlags | ConstantValueHandling.FormatFlags.TYPE_QUALIFIED;

            // The value string of the new info is used as the constant's text, so the text is
            // derived from the copied value and format rather than taken from the old constant.
            return this.IdentManager.IdentFactory.CreateConstant(
                xrefLocation,
                newInfo.ValueString,
                newInfo,
                newInfo.ConstantFormatFlags);
        }

        /// <summary>
        /// Asks the net check which types the connection's pin accepts. When it reports none, the
        /// pin's declared type is used instead, but only if the check did not know the gate and
        /// that declared type is concrete rather than UNKNOWN or PARAMETER.
        /// </summary>
        private IList<ISplSwType> GetPinType(IFLDPartConnection con, IFLDReference reference)
        {
            using (this.Net.Dependency.SyntaxCheckAndParserContainer.Register())
            {
                IPossiblePinTypesResult pinTypesDesigner =
                    this.Net.NetCheck.GetPinType(con.Part.Gate, con.Part, con.Pin, con.UId, reference.UId);

                var pinTypes = pinTypesDesigner.PossibleTypes;

                if (pinTypes == null || pinTypes.Length == 0)
                {
                    if (con.FldPin.Type.TypeClass != TypeClass.UNKNOWN &&
                        con.FldPin.Type.TypeClass != TypeClass.PARAMETER &&
                        pinTypesDesigner.GateException == GateCheckExceptionRule.UNKNOWN_GATE)
                    {
                        pinTypes = new ISplSwType[] { con.FldPin.Type };
                    }
                }

                // Never returns null; an empty array means no pin type is known and the entry will
                // later be dropped.
                return pinTypes ?? new ISplSwType[0];
            }
        }

        /// <summary>
        /// There are some contstant types which need ignore.
        /// </summary>
        private static bool CheckConstantTypeAgainstPinTypes(ISplSwType constOST, IList<ISplSwType> pinTypeList)
        {
            // Returns true as soon as one pin type accepts the constant without conversion: an
            // exact type-class match, an LWORD constant on an ARRAY_8BYTE_PROHIBITED pin, a
            // STRUCT_DT_ID constant on a STRUCT pin, or any ID_SPEC_POINTER pin. Example: an INT
            // constant with pin types DINT, INT returns true at the second entry. A null or empty
            // list returns false.
            bool result = false;
            if (pinTypeList != null)
            {
                TypeClass constType = constOST.TypeClass;
                foreach (ISplSwType pinType in pinTypeList)
                {
                    TypeClass pinTypeClass = pinType.TypeClass;
                    if (constType == TypeClass.LWORD && pinTypeClass == TypeClass.ARRAY_8BYTE_PROHIBITED)
                    {
                        result = true;
                        break;
                    }
                    if (constType == TypeClass.STRUCT_DT_ID && pinTypeClass == TypeClass.STRUCT)
                    {
                        result = true;
                        break;
                    }
                    if (pinTypeClass == TypeClass.ID_SPEC_POINTER)
                    {

                        result = true;
                        break;
                    }

                    if (pinTypeClass == constType)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// If the constant is from the same type of the moves, and the moves is connected,
        /// update the filteredPinTypeList by clearing the list.
        /// </summary>
        private bool CheckConstantTypeForMoveBox(ISplSwType constType, IConstantUpdateInfo updateInfo)
        {
            // Acts only on the IN pin of a Move box and returns true only when the operand on OUT
            // has exactly the constant's type. Its main effect is on the entry's pin list: it is
            // cleared when no change is wanted, so the Count check in
            // FilterConstantsWithMatchingType drops the entry, or it is rebuilt so the OUT
            // operand's type is tried first. Example: an INT constant moved to a DINT operand
            // leaves the list holding only DINT.
            bool isSameAsMoveIn = false;
            IFLDPart part = updateInfo.Part;
            IFLDPartConnection con = updateInfo.Connection;

            // 1. Check if the part is a move box type, and the connection is for IN pin.
            if (part.GateFacade.GateType == GateTypeInternal.Move
                && con.Pin.UId.Equals(PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN)))
            {
                // 2. Check the operand on the OUT pin that the constant is moved to.
                IFLDWire wire;
                IFLDReference refPin = null;
                // The OUT wire is looked up under its plain name first and then with index 1.
                if (part.AccessHelper.TryGetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OUT, out wire)
                    || part.AccessHelper.TryGetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OUT, 1, out wire))
                {
                    if (wire != null)
                    {
                        // Only the first reference on the OUT wire is taken into account; further
                        // references are ignored.
                        refPin = wire.AccessHelper.GetReferences().FirstOrDefault();
                    }
                }

                if (refPin == null || refPin.Ident == null || !refPin.Ident.IsValid() || !(refPin.Ident is IOperand))
                {
                    // If the output is not connected, or not connected to a operand, clear the pin type list and return true, because later no change will happen.
                    updateInfo.PinTypeList?.Clear();
                }
                else
                {
                    // The OUT operand's type is compared with the constant's by type class only.
                    TypeClass pinType = ((IOperand)refPin.Ident).Type.TypeClass;
                    if (pinType == constType.TypeClass)
                    {
                        isSameAsMoveIn = true;
                        updateInfo.PinTypeList?.Clear(); // If the constant type is the same as the move output type, clear the pin type list and return true, because later no change will happen
                    }
                    else
                    {
                        // If the output pin type is different from the constant type, insert the output pin type for update
                        bool isIntOrUnorderedBitConst = constType.TypeClass.IsIntOrUnsignedIntOrUnorderedType(IdentInfo);
                        bool isIntOrUnorderedBit = pinType.IsIntOrUnsignedIntOrUnorderedType(IdentInfo);
                        // When both types are integers or unordered bit types the list holds just
                        // the OUT operand's type, so the constant is converted to that type only.
                        if (isIntOrUnorderedBitConst && isIntOrUnorderedBit)
                        {
                            // For integer types and unordered bit types, only convert the constant to the output pin's type
                            updateInfo.PinTypeList.Clear();
                            updateInfo.PinTypeList.Add(TypeSystemUtilities.ToOperandSoftwareType(pinType, false));
                        }
                        else
                        {
                            // The OUT operand's type goes first so it is tried before the other pin
                            // types.
                            updateInfo.PinTypeList.Insert(0, TypeSystemUtilities.ToOperandSoftwareType(pinType, false));
                            // Check if the pin type list contains the constant type. If so, keep the pin list so that the constant is not usd for update
                            if (updateInfo.PinTypeList.Any((ISplSwType a) => { return a.TypeClass == constType.TypeClass; }))
                            {
                                // for ANY_Constants we still need to keep the origical type for MOVE update
                                updateInfo.PinTypeList.Insert(1, constType);
                            }
                        }
                    }
                }
            }

            return isSameAsMoveIn;
        }

        /// <summary>
        /// Removes UNKNOWN, PARAMETER and ANY_POINTER entries, which cannot serve as a conversion
        /// target, and keeps the others in their original order. The result is always a new List,
        /// which CheckConstantTypeForMoveBox can later clear or insert into.
        /// </summary>
        private IList<ISplSwType> GetFilteredListOfFormalOperandTypes(IFLDPartConnection con, IFLDReference reference)
        {
            IList<ISplSwType> formalOperandTypeList = GetPinType(con, reference);

            IList<ISplSwType> filteredList = new List<ISplSwType>();

            foreach (ISplSwType type in formalOperandTypeList)
            {
                switch (type.TypeClass)
                {
                    case TypeClass.UNKNOWN:
                    case TypeClass.PARAMETER:
                    case TypeClass.ANY_POINTER:
                        break;

                    default:
                        filteredList.Add(type);
                        break;
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Net which is handled by <see cref="IFLDUpdateOperandTypeOfConstants"/>.
        /// </summary>
        public IFLDNet Net { get { return this.m_Net; } }

        /// <summary>
        /// Create to <see cref="IFLDUpdateOperandTypeOfConstants"/>-helper-object.
        /// </summary>
        /// <param name="net">The specified net.</param>
        public static IFLDUpdateOperandTypeOfConstants Create(
            IFLDNet net)
        {
            // The only way to get an instance; a null net throws through the constructor.
            return new UpdateOperandTypeOfConstantsHelper(net);
        }

        /// <summary>
        /// Get all parts of net.
        /// </summary>
        public IEnumerable<IFLDPart> GetAllPartsOfNet()
        {
            // Returns the values of the net's part dictionary in the order that dictionary
            // enumerates them.
            return this.Net.Parts.Values;
        }

        /// <summary>
        /// Get only parts for language convert from stl.
        /// </summary>
        /// <param name="parts">The parts.</param>
        public IEnumerable<IFLDPart> GetOnlyPartsForLanguageConvertFromSTL(IEnumerable<IFLDPart> parts)
        {
            foreach (var part in parts)
            {
                // Null entries are skipped, and only parts whose gate is a Move box are passed on.
                if (part != null && part.GateFacade.GateType == GateTypeInternal.Move)
                {
                    yield return part;
                }
            }
        }

        /// <summary>
        /// Gets all reference connections.
        /// </summary>
        /// <param name="parts">The parts on which all reference connections are determined.</param>
        public IEnumerable<IConstantUpdateInfo> GetAllReferenceConnections(IEnumerable<IFLDPart> parts)
        {
            // A null part sequence gives an empty result. Per connection only the first reference
            // on its wire is used, and connections without a wire or without references give no
            // entry. The pin types are queried when each entry is enumerated, not when this method
            // is called.
            if (parts != null)
            {
                foreach (var part in parts)
                {
                    foreach (var con in part.Connections.Values)
                    {
                        IFLDReference reference =
                            con.Wire == null ? null : con.Wire.AccessHelper.GetReferences().FirstOrDefault();

                        if (reference != null)
                        {
                            yield return new ConstantUpdateInfo(reference, con, this.GetFilteredListOfFormalOperandTypes(con, reference));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filters the constants in the specified types
        /// <see cref="IConstantType.Global"/>,
        /// <see cref="IConstantType.Local"/>
        /// and <see cref="IConstantType.Typed"/>.
        /// </summary>
        public IEnumerable<IConstantUpdateInfo> FilterGlobalLocalTypedConstants(IEnumerable<IConstantUpdateInfo> updateInfos)
        {
            // Applies the type-qualified, local and global filters in that order; each only
            // removes entries, so the order changes which test runs first but not the result.
            foreach (var updateInfo in this.FilterGlobalConstants(this.FilterLocalConstants(this.FilterTypedLiteralConstants(updateInfos))))
            {
                yield return updateInfo;
            }
        }

        /// <summary>
        /// Filters the constants in the specified type
        /// <see cref="IConstantType.Global"/>.
        /// </summary>
        public IEnumerable<IConstantUpdateInfo> FilterGlobalConstants(IEnumerable<IConstantUpdateInfo> updateInfos)
        {
            foreach (var updateInfo in updateInfos)
            {
                var constant = updateInfo.Constant;

                // Entries without a constant pass through here; dropping them is the job of
                // FilterNoneConstants.
                if (constant == null || !constant.IsGlobalConstant())
                {
                    yield return updateInfo;
                }
            }
        }

        /// <summary>
        /// Filters the local constants.
        /// </summary>
        public IEnumerable<IConstantUpdateInfo> FilterLocalConstants(IEnumerable<IConstantUpdateInfo> updateInfos)
        {
            foreach (var updateInfo in updateInfos)
            {
                var constant = updateInfo.Constant;

                if (constant == null || !constant.IsLocalConstant())
                {
                    yield return updateInfo;
                }
            }
        }

        /// <summary>
        /// Filters the typed constants.
        /// </summary>
        public IEnumerable<IConstantUpdateInfo> FilterTypedLiteralConstants(IEnumerable<IConstantUpdateInfo> updateInfos)
        {
            foreach (var updateInfo in updateInfos)
            {
                var constant = updateInfo.Constant;

                if (constant == null || !constant.IsTypeQualifiedLiteralConstant())
                {
                    yield return updateInfo;
                }
            }
        }

        /// <summary>
        /// Filters the null constants.
        /// </summary>
        public IEnumerable<IConstantUpdateInfo> FilterNoneConstants(IEnumerable<IConstantUpdateInfo> updateInfos)
        {
            foreach (var updateInfo in updateInfos)
            {
                // Every entry passed on has a non-null Constant, which the later stages rely on.
                if (updateInfo.Constant != null)
                {
                    yield return updateInfo;
                }
            }
        }

        /// <summary>
        /// Filters the <see cref="IConstantUpdateInfo"/> for whose constant's type or pin's allowed types is required update.
        /// </summary>
        public IEnumerable<IConstantUpdateInfo> FilterConstantsWithMatchingType(IEnumerable<IConstantUpdateInfo> updateInfos)
        {
            foreach (var updateInfo in updateInfos)
            {
                // The type is taken from the ident on the reference itself.
                ISplSwType constType = ((IConstant)updateInfo.Reference.Ident).Type;

                // First, check if the constant is a MOVE-in
                if (CheckConstantTypeForMoveBox(constType, updateInfo))
                    continue;

                // Second, check the const type against the pin types
                if (CheckConstantTypeAgainstPinTypes(constType, updateInfo.PinTypeList))
                    continue;

                // A null list makes the lifted comparison false, so such an entry is dropped as
                // well as one with an empty list.
                if (updateInfo.PinTypeList?.Count > 0) // Only update when there are pins to convert to
                    yield return updateInfo;
            }
        }

        /// <summary>
        /// Replaces an untyped constant on the reference with its type-qualified copy; a typed
        /// constant, a null reference or a non-constant leaves everything unchanged and
        /// elementChanged false.
        /// </summary>
        private void CreateTypeConstantFromUntypedConstant(
            IFLDReference reference,
            CrossRefLocation? currentXRefLocation,
            out bool elementChanged)
        {
            elementChanged = false;

            IConstant oldConstant = reference?.Ident as IConstant;

            // none of typed constants should be replaced in stl constants
            if (oldConstant != null && !oldConstant.IsTypedConstant())
            {
                var newConstant = this.CreateTypeQualifiedConstant(oldConstant, currentXRefLocation);

                if (newConstant != null)
                {
                    reference.Ident = newConstant;
                    elementChanged = true;

                    // the previous reference to the constant has to be removed
                    if (currentXRefLocation.HasValue && newConstant.RefId != oldConstant.RefId)
                    {
                        // The old location is removed by the compile unit's RefID and the
                        // reference's UId.
                        oldConstant.DeleteLocation(
                            this.Net.Dependency.CompileUnit.RefID,
                            reference.UId);
                    }

                    oldConstant = null;
                }
            }
        }

        /// <summary>
        /// Matches the delegate shape used by UpdateOperandTypeOfConstants but ignores pinType and
        /// always stops the pin loop, so each constant is converted at most once whatever its pin
        /// list holds.
        /// </summary>
        public void CreateTypeConstantFromUntypedConstant(
            IFLDReference reference,
            CrossRefLocation currentXRefLocation,
            TypeClass pinType,
            out bool continueWithNextPinType,
            out bool elementChanged)
        {
            this.CreateTypeConstantFromUntypedConstant(reference, currentXRefLocation, out elementChanged);
            continueWithNextPinType = false;
        }

        public void UpdateOperandTypeOfConstantsForLanguageConvertFromSTL(
            bool createTemporaryTypeConstants = true)
        {
            // Works only on Move boxes. For each remaining constant, the first pin type where both
            // constant and pin are integer, unsigned or unordered bit types decides the outcome:
            // with the same hardware base type nothing happens, otherwise the constant is replaced
            // by its type-qualified copy. Either way the loop stops there; pin types that are not
            // such types are skipped.
            using (this.Net.Dependency.SyntaxCheckAndParserContainer.Register())
            {
                foreach (var updateInfo in
                    this.FilterConstantsWithMatchingType(                              // Constants that require updating
                        this.FilterGlobalLocalTypedConstants(                          // Constants that require updating (except "typed constants")
                            this.FilterNoneConstants(                                  // Remove "non-constants"
                                this.GetAllReferenceConnections(
                                    this.GetOnlyPartsForLanguageConvertFromSTL(       // Only moves
                                        this.GetAllPartsOfNet()))))))
                {
                    var constant = updateInfo.Constant;
                    var constOST = updateInfo.ConstantType;
                    var pinTypeList = updateInfo.PinTypeList;
                    var reference = updateInfo.Reference;

                    foreach (var pinOst in pinTypeList)
                    {
                        if (constOST.TypeClass.IsIntOrUnsignedIntOrUnorderedType(this.IdentInfo) &&
                            pinOst.TypeClass.IsIntOrUnsignedIntOrUnorderedType(this.IdentInfo))
                        {
                            if (constOST.TypeClass.HWTypeToBaseType() == pinOst.TypeClass.HWTypeToBaseType())
                            {
                                // HW-types with same base type should not be converted
                                break;
                            }

                            CrossRefLocation? currentXRefLocation = null;
                            // When temporary constants are wanted the location stays null, so the
                            // new constant is created without one and the old constant's location
                            // is kept.
                            if (!createTemporaryTypeConstants)
                            {
                                // The entry's own location is used when it has one, otherwise a
                                // new one is built from the reference's UId.
                                currentXRefLocation = updateInfo.CurrentXRefLocation
                                    ?? this.GetNewNUnitIIdentXRefLocation(reference.UId);
                            }

                            bool elementChanged;
                            this.CreateTypeConstantFromUntypedConstant(
                                reference,
                                currentXRefLocation,
                                out elementChanged);

                            // Anforderung 8414: Konstanten sollen nur einmal konvertiert werden
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts constants whose type does not fit their pins and returns true only if none was
        /// counted. Each entry adds at most one, because the pin loop stops at the first invalid
        /// pin type.
        /// </summary>
        public bool CheckOperandTypeOfConstantsForAllParts()
        {
            int result = 0;
            using (this.Net.Dependency.SyntaxCheckAndParserContainer.Register())
            {
                // Get all relevant constants
                foreach (var updateInfo in
                    this.FilterConstantsWithMatchingType(
                        this.FilterGlobalLocalTypedConstants(
                            this.FilterNoneConstants(
                                this.GetAllReferenceConnections(
                                    this.GetAllPartsOfNet())))))
                {
                    var constOST = updateInfo.ConstantType;
                    var pinTypeList = updateInfo.PinTypeList;

                    var constTypeClass = constOST.TypeClass;
                    var part = updateInfo.Part;

                    foreach (var pinOst in pinTypeList)
                    {
                        TypeClass pinType = pinOst.TypeClass;
                        bool valid = true;

                        // For a Move box with integer or unordered bit types on both sides, only
                        // an untyped constant whose bit size differs from the pin's is counted,
                        // e.g. an untyped 16-bit INT on a 32-bit DINT pin; typed constants and
                        // equal sizes pass and the next pin type is checked.
                        if (part != null && part.GateFacade.GateType == GateTypeInternal.Move
                            && constTypeClass.IsIntOrUnsignedIntOrUnorderedType(this.IdentInfo)
                            && pinType.IsIntOrUnsignedIntOrUnorderedType(this.IdentInfo))
                        {
                            uint bitSizeConstType = constTypeClass.TypeToBitsize();
                            uint bitSizePinType = pinType.TypeToBitsize();

                            if (!updateInfo.Constant.IsTypedConstant() && (bitSizeConstType != bitSizePinType))
                            {
                                result++;
                                valid = false;
                            }
                        }
                        else if ((constTypeClass == TypeClass.CHAR) ||
                                (constTypeClass == TypeClass.STRUCT) ||
                                (constTypeClass == TypeClass.STRUCT_DT_ID))
                        {
                            // exclude characters and structures
                            valid = false;
                        }
                        else if (
                            constTypeClass == pinType ||
                            constTypeClass == TypeClass.STRING ||
                            (constTypeClass == TypeClass.REAL && pinType == TypeClass.DWORD) ||
                            (pinType == TypeClass.POINTER_ACTIVETYPE && constTypeClass.TypeToBitsize() == 32))
                        {
                            // OK
                        }
                        else
                        {
                            result++;
                            valid = false;
                        }

                        if (!valid)
                        {
                            break;
                        }
                    }
                }
                return result == 0;
            }
        }

        /// <summary>
        /// Delegate variant that rebuilds the constant by parsing its displayed text in the pin's
        /// type.
        /// </summary>
        public void CreateConstantWithCorrectTypeReparseValueString(
             IFLDReference reference,
             CrossRefLocation currentXRefLocation,
             TypeClass pinType,
             out bool continueWithNextPinType,
             out bool elementChanged)
        {
            this.CreateConstantWithCorrectType(true, reference, currentXRefLocation, pinType, out continueWithNextPinType, out elementChanged);
            return;
        }

        /// <summary>
        /// Delegate variant that rebuilds the constant from its raw value masked to the pin's
        /// width.
        /// </summary>
        public void CreateConstantWithCorrectTypeCastValueRepresentation(
             IFLDReference reference,
             CrossRefLocation currentXRefLocation,
             TypeClass pinType,
             out bool continueWithNextPinType,
             out bool elementChanged)
        {
            this.CreateConstantWithCorrectType(false, reference, currentXRefLocation, pinType, out continueWithNextPinType, out elementChanged);
            return;
        }

        /// <summary>
        /// Calls the given delegate for each remaining constant and each of its pin types in list
        /// order until the delegate asks to stop. Example: with pin types DINT then REAL, a
        /// successful DINT conversion stops the loop and REAL is never tried. elementChanged
        /// becomes true if any call reported a change.
        /// </summary>
        public void UpdateOperandTypeOfConstants(IEnumerable<IFLDPart> parts, HandleConstantUpdateToCorrectType handleConstantUpdateToCorrectType, out bool elementChanged)
        {
            // A null delegate throws before the error logger is reset or any constant is touched.
            if (handleConstantUpdateToCorrectType == null)
            {
                throw new ArgumentNullException(nameof(handleConstantUpdateToCorrectType));
            }

            elementChanged = false;

            using (this.Net.Dependency.SyntaxCheckAndParserContainer.Register())
            {
                // The logger is reset before any delegate runs.
                ErrorLogger.Reset();

                // Get all relevant constants
                foreach (var updateInfo in
                    this.FilterConstantsWithMatchingType(
                        this.FilterGlobalLocalTypedConstants(
                            this.FilterNoneConstants(
                                this.GetAllReferenceConnections(
                                    parts)))))
                {
                    var constOST = updateInfo.ConstantType;
                    var pinTypeList = updateInfo.PinTypeList;
                    var reference = updateInfo.Reference;

                    foreach (var pinOst in pinTypeList)
                    {
                        bool changed;
                        bool continueWithNextPinType;

                        // The location is the entry's own one or, when it has none, a new one
                        // built from the reference's UId, so the delegate always gets a value.
                        handleConstantUpdateToCorrectType(
                            reference,
                            updateInfo.CurrentXRefLocation ?? this.GetNewNUnitIIdentXRefLocation(updateInfo.Reference.UId),
                            pinOst.TypeClass,
                            out continueWithNextPinType,
                            out changed);

                        if (changed)
                        {
                            elementChanged = true;
                        }

                        if (!continueWithNextPinType)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a location for a reference that has none: an Undefined access kind, the compile
        /// unit's RefID and the given UID, with zero, null or false for the other arguments.
        /// </summary>
        public CrossRefLocation GetNewNUnitIIdentXRefLocation(int paramUID)
        {
            return new CrossRefLocation(
                CrossRefAccessKind.Undefined,
                0,
                null,
                this.Net.Dependency.CompileUnit.RefID,
                0,
                paramUID,
                false);
        }
    }
}
