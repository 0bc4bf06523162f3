/*
 * Works out which data types each pin of a function-diagram part may carry during the syntax
 * check, and writes them into a PossiblePinTypesResult. The public GetPinType fills a fresh result
 * from the gate, part, pin and compile unit, records the call parameter number, and then runs the
 * protected GetPinType. That method calls the base logic and then narrows the result for parts in
 * template auto mode. The override hooks each handle one kind of part: call boxes, compare boxes,
 * MOVE boxes, IEC counters and timers, and polymorphic boxes. Many of them take the type from the
 * operand wired to a master pin and fall back to a slave pin. Operand checks, pin names, block
 * types and struct layouts all come from the net-check object given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ConstantFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes
{
    /// <summary>
    /// Keeps no state of its own. Every target flag and helper is read through the net-check object
    /// that the base holds, so results follow that object's current settings.
    /// </summary>
    internal class FLDPossiblePinTypes : PossiblePinTypesBase
    {
        /// <summary>
        /// Passes the net check to the base together with a fixed false flag; the meaning of that
        /// flag lives in PossiblePinTypesBase.
        /// </summary>
        public FLDPossiblePinTypes(INetCheckForFLDPossiblePinTypes netCheckForFLDPossiblePinTypes) : base(netCheckForFLDPossiblePinTypes, false)
        {
            // This check runs only after the base constructor has already received the argument,
            // so a null is rejected here and not earlier.
            if (netCheckForFLDPossiblePinTypes == null)
            {
                throw new ArgumentNullException("netCheckForFLDPossiblePinTypes");
            }
        }

        /// <summary>
        /// Casts the object the base exposes as ForPossiblePinTypeBase back to the FLD interface.
        /// The cast succeeds as long as that property returns the instance passed to the
        /// constructor.
        /// </summary>
        private INetCheckForFLDPossiblePinTypes NetCheckForFLDPossiblePinTypes
        {
            get {
                return (INetCheckForFLDPossiblePinTypes)ForPossiblePinTypeBase;
            }
        }

        /// <summary>
        /// Read anew from the net check on each access and never cached, so a change of target is
        /// seen by the next evaluation.
        /// </summary>
        private bool IsPlusTarget
        {
            get
            {
                return NetCheckForFLDPossiblePinTypes.IsPlusTarget;
            }
        }

        /// <summary>
        /// Forwarded on each read in the same way as IsPlusTarget; it is copied into every new
        /// result in the public GetPinType.
        /// </summary>
        private TargetType TargetType
        {
            get
            {
                return NetCheckForFLDPossiblePinTypes.TargetType;
            }
        }

        /// <summary>
        /// Returns true only when the part has both a generic input pin before the opening bracket
        /// and one after the closing bracket. S_Conv gates, instruction parts of one specific
        /// library element, and parts without connections always return false.
        /// </summary>
        protected override bool BoxSupportesImplicitConversionErrorPossibleSupported(PossiblePinTypesResult result)
        {
            IFLDGate gate = result.Gate;
            IFLDPart part = result.Part;

            bool hasGenericPrefix = false;
            bool hasGenericPostfix = false;

            // Conversion gates are excluded before their connections are looked at.
            if (gate != null && gate.Type == GateTypeInternal.S_Conv)
            {
                return false;
            }

            // Compares against one fixed library element id, and only for instruction parts with a
            // resolved instruction. The equality operator of PlcLibElementTypeId decides the
            // match.
            if (part is IFLDInstructionPart && result.Instruction != null && new PlcLibElementTypeId("E4FAD1E7-A453-4B87-8898-8D0BC8B603D2") == result.Instruction.LibraryObjectId)
            {
                return false;
            }

            // Without a connection table the prefix and postfix pins cannot exist, so the answer
            // is false.
            if (part.Connections == null)
            {
                return false;
            }

            // Iterates up to AccessHelper.ConnectionsCount while indexing Connections.Values, so
            // both must describe the same connections. One pin may set a single flag only, so both
            // flags need two distinct pins.
            for (int i = 0; i < part.AccessHelper.ConnectionsCount; i++)
            {
                if (part.Connections.Values[i].Pin.UId.Name == PinNames.GenericInputPinBeforeOpeningBracket)
                {
                    hasGenericPrefix = true;
                }
                else if (part.Connections.Values[i].Pin.UId.Name == PinNames.GenericInputPinAfterClosingBracket)
                {
                    hasGenericPostfix = true;
                }
            }
            // For example, a prefix pin with no postfix pin gives false.
            return hasGenericPrefix && hasGenericPostfix;
        }

        /// <summary>
        /// The pin's template reference type takes precedence over the typeName argument. A
        /// resolved name is looked up in the part's template values; with no name, the pin's own
        /// type class is converted to a software type.
        /// </summary>
        protected override void DetermineType(PossiblePinTypesResult result, string typeName = null)
        {
            // Overrides any caller-supplied name whenever the pin declares a non-blank template
            // reference.
            if (!string.IsNullOrWhiteSpace(result.Pin.TemplateReferenceType))
            {
                typeName = result.Pin.TemplateReferenceType;
            }
            ISplSwType type;
            if(!string.IsNullOrWhiteSpace(typeName))
            {
                // Resolves the template name against the part, so the same pin can yield different
                // types on differently configured parts.
                type = result.Part.GetTypeTemplateValue(typeName);
            }
            else
            {
                // The second argument false is passed on unchanged to the conversion helper.
                type = TypeSystemUtilities.ToOperandSoftwareType(result.Pin.Type, false);
            }

            // The low-word rid always comes from the pin's declared type class, while the type
            // class and its name come from the resolved type. For a pin declared Undef whose
            // template resolves to Int, the rid belongs to Undef and the class is Int.
            result.SetPossibleTypes(
                GetSplType(IdentInfo.SimpleTypeToLowWordRid(result.Pin.Type, false), type.TypeClass,
                    OperandTypeUtilites.AsString(type.TypeClass)));
        }

        /// <summary>
        /// Determines the possible types of a call box pin and sets them in the <paramref name="result"/>.
        /// </summary>
        /// <param name="result">current possible pin type evaluation result</param>
        protected override void DetermineCallBox(PossiblePinTypesResult result)
        {
            // An Undef pin type means the pin has no fixed type. Only polymorphic call boxes then
            // take the type from the part's source or destination type; other gates get Unknown.
            if (result.Pin.Type == TypeClass.Undef)
            {
                // For polymorphic boxes the pin direction selects which part type applies: Input
                // and InOut use SrcType, and InputOutside uses DestType when one is set.
                if (result.Gate.Type == GateTypeInternal.PolymorphicCallBoxGate)
                {
                    if (result.Pin.Dir == PinDirection.Input)
                    {
                        result.SetPossibleTypes(GetSplTypeNoRid(result.Part.SrcType, OperandTypeUtilites.AsString(result.Part.SrcType)));
                    }
                    else if (result.Pin.Dir == PinDirection.InputOutside)
                    {
                        // DestType falls back to SrcType while it is still Undef, so an
                        // InputOutside pin follows the input side until a destination type is
                        // chosen.
                        if (result.Part.DestType == TypeClass.Undef)
                        {
                            result.SetPossibleTypes(GetSplTypeNoRid(result.Part.SrcType, OperandTypeUtilites.AsString(result.Part.SrcType)));
                        }
                        else
                        {
                            result.SetPossibleTypes(GetSplTypeNoRid(result.Part.DestType, OperandTypeUtilites.AsString(result.Part.DestType)));
                        }
                    }
                    else if (result.Pin.Dir == PinDirection.InOut)
                    {
                        result.SetPossibleTypes(GetSplTypeNoRid(result.Part.SrcType, OperandTypeUtilites.AsString(result.Part.SrcType)));
                    }
                }
                else
                {
                    // Non-polymorphic gates with an untyped pin get a single Unknown type named
                    // "Undef", so later checks see one placeholder instead of an empty list.
                    result.SetPossibleTypes(GetSplTypeNoRid(TypeClass.Unknown, "Undef"));
                }
            }
            else
            {
                string actualTypeName;
                // Finds the interface member behind the pin, either from a library instruction or
                // from the called block's data view, and also returns its type name, which the
                // UDT, Any and Array cases below use.
                result.PinNavItem = GetPinMemberNavigatorCallbox(result, out actualTypeName);
                // A pin that refers to a member is marked as needing a symbolic operand.
                if (IdentInfo.IsRefToMember(result.PinNavItem))
                {
                    result.AddDataTypeConditions(DataTypeConditions.IsSymBolic);
                }

                if (result.Gate.Type == GateTypeInternal.PolymorphicCallBoxGate)
                {
                    // Polymorphic call boxes get the complete simple type check rule; every other
                    // call box gets NoUnlimitedCheck. The switch below may replace the rule for FB
                    // pins.
                    result.GateException = GateCheckExceptionRule.PolyMorphBoxSimpleCompleteTypeCheck;
                    // An FB-typed member on a polymorphic box is resolved to its concrete FB type
                    // name, unless the result already demands an FB type.
                    if (result.PinNavItem != null && TypeDataUtilities.IsFBT(result.PinNavItem.TypeData) && !result.DataTypeConditionsList.Contains(DataTypeConditions.IsFbType))
                    {
                        string typeNameFBT = this.GetPinItemsCallboxFBT(result);
                        result.SetPossibleTypes(this.GetSplTypeNoRid(result.Pin.Type, typeNameFBT));
                        result.ExpectedType = result.PossibleTypes[0].TypeClass;
                    }
                }
                else
                {
                    result.GateException = GateCheckExceptionRule.NoUnlimitedCheck;
                }

                // Only the listed type classes are refined here; any other pin type keeps the
                // possible types set before this method ran.
                switch (result.Pin.Type)
                {
                    case TypeClass.UDT:
                    case TypeClass.Any:
                    case TypeClass.Block_UDT:
                    case TypeClass.Array:
                        {
                            // An empty member type name leaves the possible types untouched.
                            // Otherwise the pin class is paired with the member's real type name,
                            // such as a concrete array or UDT name.
                            if (!string.IsNullOrEmpty(actualTypeName))
                            {
                                result.SetPossibleTypes(GetSplType(IdentInfo.SimpleTypeToLowWordRid(result.Pin.Type, false), result.Pin.Type, actualTypeName));
                                result.ExpectedType = result.PossibleTypes[0].TypeClass;
                            }
                        }
                        break;
                    case TypeClass.String:
                    case TypeClass.WString:
                        {
                            // Fills the string length and type name from the called block or
                            // instruction; it does not change the possible types.
                            GetPinItemsCallboxString(result);
                            if (result.Pin.Dir == PinDirection.InOut)
                            {
                                // InOut string pins get length 0 even when the interface declares
                                // a maximum length.
                                result.PinStringLen = 0;
                            }
                            break;
                        }
                    case TypeClass.DateAndTime:
                    case TypeClass.StructuredDataType:
                        {
                            // Sets the possible types from the library parameter or the block
                            // member. The expected type is copied only when that produced at least
                            // one entry.
                            GetPinItemsCallboxSDT(result);
                            if (result.PossibleTypes.Length > 0)
                            {
                                result.ExpectedType = result.PossibleTypes[0].TypeClass;
                            }
                            break;
                        }
                    case TypeClass.Block_FB:
                    case TypeClass.Block_SFB:
                    case TypeClass.InstBlock:
                    case TypeClass.Block_IEC_FB:
                        {
                            // Only non-output FB pins are resolved. They get the FbtNoOutput rule
                            // and the concrete FB type, and PinBlockBL is set on the way.
                            if (result.Pin.Dir != PinDirection.Output)
                            {
                                result.GateException = GateCheckExceptionRule.FbtNoOutput;
                                string typeNameFBT;
                                typeNameFBT = GetPinItemsCallboxFBT(result);
                                result.SetPossibleTypes(GetSplTypeNoRid(result.Pin.Type, typeNameFBT));
                                result.ExpectedType = result.PossibleTypes[0].TypeClass;
                            }
                        }
                        break;
                    case TypeClass.Unknown:
                        {
                            // An Unknown pin type takes the member's own software type and then
                            // clears PinNavItem, so the member is not used for navigation later.
                            // Without a member it falls back to the SDT lookup.
                            if (result.PinNavItem != null)
                            {
                                result.SetPossibleTypes(result.PinNavItem.SplType);
                                result.PinNavItem = null;
                            }
                            else
                            {
                                this.GetPinItemsCallboxSDT(result);
                            }
                            if (result.PossibleTypes.Length > 0)
                            {
                                result.ExpectedType = result.PossibleTypes[0].TypeClass;
                            }
                            break;
                        }
                }
            }
            // Resolves the block type only when no earlier step set it, for the untyped and the
            // typed branch alike.
            if (result.BlockType == TypeClass.Unknown)
            {
                result.BlockType = this.ResolveBlockType(result.Part);
            }
        }

        /// <summary>
        /// Builds the id of the master pin from its name and number and reports whether the given
        /// pin is that master. The other parameters play no part in the result.
        /// </summary>
        private bool ResolveMasterPin(PinNames masterPinNames, int masterPinNumber, string masterPinName, IFLDPinInstance pin, IFLDPart owner, out NumberedPinID masterPinUid)
        {
            masterPinUid = new NumberedPinID(masterPinNames, masterPinNumber);
            if (pin.UId.Equals(masterPinUid))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears navigation and block data and starts from the pin's original type. The IN1 pin
        /// and pins whose original type is not Variant keep that type. A Variant pin takes its type
        /// from the operand wired to IN1.
        /// </summary>
        protected override void GetExpectedDatatypeFromCompareBox(PossiblePinTypesResult result)
        {
            result.PinNavItem = null;
            result.PinBlockBL = null;
            result.ExpectedType = TypeClass.Unknown;
            // Sets the fallback first, so every early return below leaves the original pin type as
            // the only candidate.
            result.SetPossibleTypes(result.OriginalPinType);
            NumberedPinID masterPinUid;
            // IN1 is the master pin; masterPinUid is set even when the result is false and is used
            // by the search below.
            var isMasterInWork = ResolveMasterPin(PinNames.In,
                1, "IN1", result.Pin, result.Part, out masterPinUid);
            if (isMasterInWork)
            {
                return;
            }

            // Only Variant pins are open to refinement from the master operand; any fixed type
            // stays as it is.
            if (result.OriginalPinType.TypeClass != TypeClass.Variant)
            {
                return;
            }

            // Scans the connections for the wired IN1 pin. The first reference on its wire is the
            // only operand looked at.
            foreach (IFLDPartConnection con in result.Part.AccessHelper.GetConnections())
            {
                if (!isMasterInWork && con.Pin.UId.Equals(masterPinUid) && con.Wire != null)
                {
                    // Only the first reference of the wire is used; further references on the same
                    // wire are ignored.
                    IFLDReference r = con.Wire.AccessHelper.GetReferences().FirstOrDefault();
                    if (r != null)
                    {
                        // Undef and Unknown operand types leave the original type in place and end
                        // the scan at the trailing break.
                        TypeClass possibleType = IdentInfo.TypeFromIdentForSyntaxCheck(r.Ident, this.IsPlusTarget, result.GateException);

                        switch (possibleType)
                        {
                            case TypeClass.Undef:
                            case TypeClass.Unknown:
                                break;
                            default:
                                // Disposing the returned scope ends the silent recheck, so
                                // CheckOperand here validates the master operand without reporting
                                // errors for it.
                                using (RecheckMasterIdentWithoutErrorMessage())
                                {
                                    // An operand that fails the check keeps the original pin type.
                                    if (CheckOperand(r, result.Part, con.Pin, con.UId))
                                    {
                                        int lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);

                                        int rid;
                                        string currentTypeName = this.GetTypeNameFromIdent(r.Ident, out rid);
                                        // Sets a first candidate from the operand's rid and type
                                        // name; the type-specific branches below may replace it.
                                        result.SetPossibleTypes(GetSplType(rid, possibleType, currentTypeName));

                                        // Data block operands are handled by the kind of data
                                        // block. A DataRef or Block_DB operand that is not a data
                                        // block keeps the candidate set above.
                                        if (possibleType == TypeClass.Block_DB || possibleType == TypeClass.DataRef)
                                        {
                                            if (r.Ident is IDBBlock)
                                            {
                                                var dbType = ((IDBBlockInternal)r.Ident).TypeOfDB;

                                                // Global and standard data blocks yield the
                                                // operand's own type alone and stop the search.
                                                if (dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Global ||
                                                    dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Standard)
                                                {
                                                    var typeToSet = possibleType;
                                                    currentTypeName = GetTypeNameFromIdent(r.Ident, out rid);
                                                    result.SetPossibleTypes(GetSplType(rid, typeToSet, currentTypeName));
                                                    return;
                                                }
                                                else if (dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Standard ||
                                                         dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Optdb)
                                                {
                                                    // Optimized data blocks offer two candidates, the
                                                    // operand's type and a plain "Struct" UDT, and also
                                                    // keep the struct layout in PinNavItem.
                                                    lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);
                                                    var actualTypeName = this.GetTypeNameFromIdent(r.Ident, out lowWordRid);
                                                    result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);

                                                    result.SetPossibleTypes(GetSplType(lowWordRid, possibleType, actualTypeName),
                                                        GetSplTypeNoRid(TypeClass.UDT, "Struct"));

                                                    return;
                                                }
                                                else
                                                {
                                                    // Any other data block kind gets its own type, like
                                                    // the global case.
                                                    currentTypeName = GetTypeNameFromIdent(r.Ident, out rid);
                                                    result.SetPossibleTypes(GetSplType(rid, possibleType, currentTypeName));
                                                    return;
                                                }
                                            }
                                        }
                                        else if (possibleType == TypeClass.Array)
                                        {
                                            bool subTypesAreEqual;
                                            // Array operands need readable array type info; if it
                                            // cannot be read, the possible types are cleared,
                                            // leaving none.
                                            if (!GetArrayTypeInfoFromIdent(r.Ident, result, out subTypesAreEqual))
                                            {
                                                result.ResetPossibleTypes();
                                                return;
                                            }
                                            currentTypeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(r.Ident, result.PinNavItem);

                                            result.SetPossibleTypes(GetSplTypeNoRid(possibleType, currentTypeName));
                                            return;
                                        }
                                        else if (possibleType == TypeClass.DateAndTime || possibleType == TypeClass.StructuredDataType)
                                        {
                                            currentTypeName = GetTypeNameFromIdent(r.Ident, out rid);
                                            result.SetPossibleTypes(GetSplType(rid, possibleType, currentTypeName));
                                            return;
                                        }
                                        else if (IdentInfo.IsUserType(possibleType))
                                        {
                                            // User types also keep their struct layout in
                                            // PinNavItem for later member checks.
                                            result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);

                                            currentTypeName = GetTypeNameFromIdent(r.Ident, out rid);
                                            result.SetPossibleTypes(GetSplType(rid, possibleType, currentTypeName));
                                            return;
                                        }
                                        else if (possibleType == TypeClass.Block_FB || possibleType == TypeClass.InstBlock || possibleType == TypeClass.Block_IEC_FB)
                                        {
                                            // FB instances that are not multi-instance accesses
                                            // also carry the FB core object in PinBlockBL;
                                            // multi-instances get only the type.
                                            if (!(r.Ident is IMultInstAccess))
                                            {
                                                currentTypeName = GetTypeNameFromIdent(r.Ident, out rid);
                                                result.SetPossibleTypes(GetSplType(rid, possibleType, currentTypeName));
                                                result.PinBlockBL = IdentInfo.GetFBTCoreObjectFromIdent(r.Ident);
                                            }
                                            else
                                            {
                                                currentTypeName = GetTypeNameFromIdent(r.Ident, out rid);
                                                result.SetPossibleTypes(GetSplType(rid, possibleType, currentTypeName));
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        // Leaves the loop after the first IN1 connection whose wire has a
                        // reference, whatever the outcome.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For untyped pins, outputs take the merged counter type of the part's source type, and
        /// inputs take the source type itself. Bool pins of IEC counters get the CU rule instead.
        /// </summary>
        protected override void DetermineIecCounter(PossiblePinTypesResult result)
        {
            if (result.Pin.Type == TypeClass.Undef)
            {
                // Starts from an empty list with Unknown expected type, so an unresolved source
                // type leaves the pin without candidates.
                TypeClass targetType = result.Part.SrcType;
                result.ResetPossibleTypes();
                result.ExpectedType = TypeClass.Unknown;

                if (result.Pin.Direction == PinDirection.Output)
                {
                    // When the merged type is NotChosen the output offers the whole set of counter
                    // types. For example, a source type that has not been picked yet lists every
                    // counter type under the IecCounter rule.
                    TypeClass mergedTypeClass = IdentInfo.ResolveTypeForIECCounterTimer(targetType);
                    if (mergedTypeClass == TypeClass.NotChosen)
                    {
                        result.SetPossibleTypes(GetPlusCounterTypes());
                        result.GateException = GateCheckExceptionRule.IecCounter;
                        return;
                    }
                    else if (targetType != TypeClass.Unknown && targetType != TypeClass.Undef)
                    {
                        int rid = IdentInfo.IecTimerCounterTypeRid(mergedTypeClass);
                        result.SetPossibleTypes(GetSplType(rid, mergedTypeClass, EnumConverter.ToString(mergedTypeClass)));
                        result.GateException = GateCheckExceptionRule.IecCounter;
                    }
                }
                else
                {
                    // Inputs copy the source type by name without a rid; the expected type is set
                    // only when a candidate exists.
                    if (targetType != TypeClass.Unknown && targetType != TypeClass.Undef)
                    {
                        result.SetPossibleTypes(GetSplTypeNoRid(targetType, EnumConverter.ToString(targetType)));
                    }

                    if (result.PossibleTypes.Length > 0)
                    {
                        result.ExpectedType = result.PossibleTypes[0].TypeClass;
                    }
                }
            }
            else if (result.Gate.Family.Type == FamilyType.IecCounter && result.Pin.Type == TypeClass.Bool)
            {
                result.GateException = GateCheckExceptionRule.IecCounterCU;
            }
        }

        /// <summary>
        /// Narrows an input pin of a timer coil to the timer type of the operand on an output pin.
        /// It acts only when that operand's type is among the current candidates and the operand is
        /// valid; otherwise the candidates stay.
        /// </summary>
        private void GetExpectedDatatypeFromIECTimerCoil(PossiblePinTypesResult result)
        {
            ISplSwType[] possibleTypes = result.PossibleTypes;
            // Only input pins are refined; the candidate list captured above is the one the
            // operand type is matched against.
            if (result.Pin.Direction != PinDirection.Input)
            {
                return;
            }

            foreach (IFLDPartConnection con in result.Part.AccessHelper.GetConnections())
            {
                // Skips non-output pins; the first output pin decides the outcome, since every
                // path below returns or breaks.
                if (con.Pin.Dir != PinDirection.Output)
                {
                    continue;
                }
                // An unwired output, a wire without a reference or a reference without an ident
                // stops the search and keeps the current candidates.
                if (con.Wire == null)
                {
                    break;
                }

                IFLDReference r = con.Wire.AccessHelper.GetReferences().FirstOrDefault();
                IIdent ident;
                if (r == null || (ident = r.Ident) == null)
                {
                    break;
                }
                TypeClass typeClass = IdentInfo.TypeFromIdent(ident);
                // The operand's type must be among the candidates after the IEC type
                // transformation. For example, an operand type outside that set keeps the whole
                // list.
                if (!IdentInfo.TransformIECTypes(possibleTypes).Contains(typeClass))
                {
                    break;
                }
                if (!ident.IsValid())
                {
                    break;
                }
                // The operand type is merged to its IEC timer type, and the single candidate uses
                // that type's rid and string form.
                TypeClass resolvedTypeClass = IdentInfo.ResolveTypeForIECCounterTimer(typeClass);
                result.SetPossibleTypes(new ISplSwType[]
                {
                    this.GetSplType(IdentInfo.IecTimerCounterTypeRid(resolvedTypeClass), resolvedTypeClass, resolvedTypeClass.AsString())
                });
                return;
            }
        }

        /// <summary>
        /// For untyped pins, outputs get the IecCounter rule and the merged timer type, and inputs
        /// get the source type. PtCoil gates always list the plus timer types. Typed IEC timer pins
        /// get rule updates only.
        /// </summary>
        protected override void DetermineIecTimer(PossiblePinTypesResult result)
        {
            if (result.Pin.Type == TypeClass.Undef)
            {
                result.ResetPossibleTypes();
                TypeClass targetType = result.Part.SrcType;
                result.ExpectedType = TypeClass.Unknown;
                if (result.Pin.Direction == PinDirection.Output)
                {
                    // The IecCounter rule is set on timer outputs as well, before any type is
                    // known.
                    result.GateException = GateCheckExceptionRule.IecCounter;
                    if (targetType != TypeClass.Unknown && targetType != TypeClass.Undef)
                    {
                        TypeClass mergedTypeClass = IdentInfo.ResolveTypeForIECCounterTimer(targetType);
                        // A NotChosen merge lists all plus timer types and returns early, skipping
                        // the coil refinement and the expected-type step.
                        if (mergedTypeClass == TypeClass.NotChosen)
                        {
                            result.SetPossibleTypes(IdentInfo.GetPlusTimerTypes(this.Parent, true));
                            return;
                        }
                        int rid = IdentInfo.IecTimerCounterTypeRid(mergedTypeClass);
                        result.SetPossibleTypes(this.GetSplType(rid, mergedTypeClass, EnumConverter.ToString(mergedTypeClass)));
                    }

                    // PtCoil outputs always list the plus timer types, replacing any single type
                    // set just above.
                    if (result.Gate.Type == GateTypeInternal.PtCoil)
                    {
                        result.SetPossibleTypes(IdentInfo.GetPlusTimerTypes(this.Parent, true));
                    }
                }
                else
                {
                    // PtCoil inputs get the plus timer list with false as the second argument,
                    // while outputs pass true.
                    if (result.Gate.Type == GateTypeInternal.PtCoil)
                    {
                        result.SetPossibleTypes(IdentInfo.GetPlusTimerTypes(this.Parent, false));
                    }
                    else if (targetType != TypeClass.Unknown && targetType != TypeClass.Undef)
                    {
                        result.SetPossibleTypes(this.GetSplTypeNoRid(targetType, EnumConverter.ToString(targetType)));
                    }
                }
                // Only PtCoil gates narrow the list to the operand wired to the coil's output pin.
                if (result.Gate.Type == GateTypeInternal.PtCoil)
                {
                    this.GetExpectedDatatypeFromIECTimerCoil(result);
                }
                // On plus targets, an input whose first candidate is a pointer or IEC timer gets
                // the ErrorPossible rule.
                if (result.PossibleTypes.Length > 0 && (result.PossibleTypes[0].TypeClass == TypeClass.Pointer || result.PossibleTypes[0].TypeClass == TypeClass.Block_IEC_TIMER))
                {
                    if (result.Pin.Direction == PinDirection.Input && this.IsPlusTarget)
                    {
                        result.GateException = GateCheckExceptionRule.ErrorPossible;
                    }
                }
                if (result.PossibleTypes.Length > 0)
                {
                    result.ExpectedType = result.PossibleTypes[0].TypeClass;
                    return;
                }
            }
            else if (result.Gate.Family.Type == FamilyType.IecTimer)
            {
                if (result.Pin.Dir == PinDirection.Input && (result.Pin.Type == TypeClass.Pointer || result.Pin.Type == TypeClass.Block_IEC_TIMER))
                {
                    if (this.IsPlusTarget)
                    {
                        result.GateException = GateCheckExceptionRule.ErrorPossible;
                        return;
                    }
                }
                if (result.Pin.Type == TypeClass.Bool)
                {
                    result.GateException = GateCheckExceptionRule.IecCounterCU;
                }
            }
        }

        /// <summary>
        /// Returns the first connection whose pin has the given name, or null for a null part or
        /// when no connection matches.
        /// </summary>
        private static IFLDPartConnection GetMasterConnection(IFLDPart part, PinNames masterPin)
        {
            if (part != null)
            {
                foreach (IFLDPartConnection con in part.AccessHelper.GetConnections())
                {
                    if (con.Pin.UId.Name == masterPin)
                    {
                        return con;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Delegates to the net check using the array layout kept in PinNavItem and the current
        /// gate rule.
        /// </summary>
        private bool CheckArrayDimensionsOnMove(PossiblePinTypesResult result)
        {
            return NetCheckForFLDPossiblePinTypes.CheckArrayDimensionsOnMove(result.PinNavItem, result.GateException);
        }

        /// <summary>
        /// Works out a MOVE pin's type from the operand on the master pin, or else records the
        /// slave operand's ref id. Every output field starts from its reset value, so stale data
        /// from an earlier pin cannot remain.
        /// </summary>
        protected override void GetExpectedDatatypeFromMove(PossiblePinTypesResult result)
        {
            result.ResetPossibleTypes();
            result.PinNavItem = null;
            result.PinBlockBL = null;
            // An empty array, not null, means no operand ref id has been recorded.
            result.RefIdsMove = new int[0];
            result.ExpectedType = TypeClass.Unknown;

            PinNames masterPin;
            PinNames slavePin;
            // With a non-equal-types MOVE or SMOVE rule the input is the master, and otherwise the
            // output is. For example, a plain MOVE infers its types from the OUT operand and falls
            // back to IN.
            if (result.GateException == GateCheckExceptionRule.NonEqualTypesMOVE ||
                result.GateException == GateCheckExceptionRule.NonEqualTypesSMOVE)
            {
                masterPin = PinNames.In;
                slavePin = PinNames.Out;
            }
            else
            {
                masterPin = PinNames.Out;
                slavePin = PinNames.In;
            }

            // Wired master pins give their first references, skipping the reference being checked
            // now (ActualUid). The body ends with a break, so only the first match is used.
            foreach (IFLDReference r in result.Part.AccessHelper.GetConnections().Where(con => con.Wire != null).Where(
                con => con.Pin.UId.Name == masterPin).Select(con => con.Wire.AccessHelper.GetReferences().FirstOrDefault()).Where(reference => reference != null).Where(
                    reference =>
                reference.UId !=
                result.ActualUid))
            {
                TypeClass possibleType = IdentInfo.TypeFromIdentForSyntaxCheck(r.Ident, IsPlusTarget, result.GateException);
                bool operandIsValid = false;

                switch (possibleType)
                {
                    case TypeClass.Undef:
                    case TypeClass.Unknown:
                        break;
                    default:
                        // Fetches the first master connection by name again to get the pin and
                        // connection id for CheckOperand; with several master pins this may not be
                        // the connection the reference came from.
                        IFLDPartConnection mcon = GetMasterConnection(result.Part, masterPin);
                        if (result.GateException == GateCheckExceptionRule.NonEqualTypesMOVE)
                        {
                            // Keeps the input operand for non-equal-types MOVE whatever the check
                            // below decides.
                            result.InIdentMove = r.Ident;
                        }

                        using (RecheckMasterIdentWithoutErrorMessage())
                        {
                            // The operand check runs without error messages. operandIsValid also
                            // gates the post-processing after the switch.
                            operandIsValid = CheckOperand(r, result.Part, mcon.Pin, mcon.UId);
                            if (operandIsValid)
                            {
                                // The simple-type rid is overwritten by the out argument of
                                // GetTypeNameFromIdent on the next line.
                                int lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);
                                var currentTypeName = this.GetTypeNameFromIdent(r.Ident, out lowWordRid);

                                // For MOVE, string and character constants without defaulted parse
                                // errors take their type from the constant value, so the literal's
                                // own content picks the string type.
                                if (r.Ident is IConstant && result.GateException != GateCheckExceptionRule.NonEqualTypesSMOVE)
                                {
                                    if (possibleType == TypeClass.String || possibleType == TypeClass.Char ||
                                        possibleType == TypeClass.WChar || possibleType == TypeClass.WString)
                                    {
                                        if (r.Ident.Scope == OperandScope.Constant &&
                             (((IConstant)r.Ident).ConstantValue.ConstantFormatFlags & ConstantFormatFlags.StringParseErrorsDefaulted) == 0)
                                        {
                                            possibleType = IdentInfo.ConvertStringTypeForMove(((IConstant)r.Ident).ConstantValue);
                                            currentTypeName = EnumConverter.ToString(possibleType);
                                        }
                                    }
                                }

                                // The SMOVE rule uses its own conversion for the same string and
                                // character constants.
                                if (r.Ident is IConstant && result.GateException == GateCheckExceptionRule.NonEqualTypesSMOVE)
                                {
                                    if (possibleType == TypeClass.String || possibleType == TypeClass.Char ||
                         possibleType == TypeClass.WChar || possibleType == TypeClass.WString)
                                    {
                                        if (r.Ident.Scope == OperandScope.Constant &&
                                            ((((IConstant)r.Ident).ConstantValue.ConstantFormatFlags &
                                              ConstantFormatFlags.StringParseErrorsDefaulted) == 0))
                                        {
                                            possibleType = IdentInfo.ConvertStringTypeForSMove(((IConstant)r.Ident).ConstantValue);
                                            currentTypeName = EnumConverter.ToString(possibleType);
                                        }
                                    }
                                }

                                // Nullable constants that parsed cleanly offer Real first,
                                // followed by the constant's own type.
                                if (possibleType == TypeClass.NullableConstant &&
                                    r.Ident is IConstant &&
                                    (((IConstant)r.Ident).FormatFlags & ConstantFormatFlags.StringParseErrorsDefaulted) == 0 &&
                                    r.Ident.Scope == OperandScope.Constant)
                                {
                                    result.SetPossibleTypes(GetSplType(IdentInfo.SimpleTypeToLowWordRid(TypeClass.Real, false), TypeClass.Real, "Real"), GetSplType(lowWordRid, possibleType, currentTypeName));
                                }
                                else
                                {
                                    // Counter and timer operands given by simple or interface
                                    // access widen to the types allowed for moving. Which set
                                    // applies depends on IecTypecheckInFLG.
                                    if (result.GateException == GateCheckExceptionRule.NonEqualTypesMOVE)
                                    {
                                        if ((r.Ident is ISimpleAccess || r.Ident is IInterfaceAccess) &&
                                            (possibleType == TypeClass.Counter || possibleType == TypeClass.Timer))
                                        {
                                            // With the IEC type check flag set, the
                                            // move-compatible set is used; otherwise the weak type
                                            // check set for this pin direction is used.
                                            if (IecTypecheckInFLG)
                                            {
                                                result.SetPossibleTypes(
                                                    IdentInfoForSyntaxCheck.GetTypesPossibleToMove(
                                                        GetSplType(lowWordRid, possibleType, currentTypeName),
                                                        IsPlusTarget, null));
                                            }
                                            else
                                            {
                                                result.SetPossibleTypes(
                                                    IdentInfoForSyntaxCheck.GetTypesPossibleToWeakTypeCheck(
                                                        GetSplType(lowWordRid, possibleType, currentTypeName),
                                                        this.IsPlusTarget, true, result.Pin.Dir, null, this.Parent));
                                            }
                                        }
                                        else
                                        {
                                            result.SetPossibleTypes(GetSplType(lowWordRid, possibleType, currentTypeName));
                                        }
                                    }
                                    else
                                    {
                                        result.SetPossibleTypes(
                                            GetSplType(lowWordRid, possibleType, currentTypeName));
                                    }
                                }


                                // A MOVE constant of type Result clears all candidates and leaves
                                // the switch. Other constants record their ref id in RefIdsMove.
                                if (r.Ident is IConstant)
                                {
                                    if (result.GateException == GateCheckExceptionRule.NonEqualTypesMOVE)
                                    {
                                        if (possibleType == TypeClass.Result)
                                        {
                                            result.ResetPossibleTypes();
                                            break;
                                        }
                                        else
                                        {
                                            result.RefIdsMove = new[] { r.Ident.RefId };
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }


                // Refinement after the switch runs only for non-equal-types MOVE with a valid
                // operand. Data blocks, arrays, structures, user types and FBs each replace the
                // candidates set above.
                if (result.GateException == GateCheckExceptionRule.NonEqualTypesMOVE && operandIsValid)
                {
                    if ((possibleType == TypeClass.Block_DB || possibleType == TypeClass.DataRef || possibleType == TypeClass.Block_FB ||
                         possibleType == TypeClass.Any || possibleType == TypeClass.Block_UDT) && r.Ident is IDBBlock)
                    {
                        // One data block whose remanence settings differ clears
                        // DBRemanenceValuesAreAllEqual for the whole result; this method never
                        // sets it back to true.
                        if (!CheckOptimizedDBRemanenceValueSettingsAreEqual(r.Ident))
                        {
                            result.DBRemanenceValuesAreAllEqual = false;
                        }
                        var blockType = ((IDBBlockInternal)r.Ident).TypeOfDB;
                        if (blockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Global ||
                    blockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Instance)
                        {
                            // Instance data blocks clear every candidate, because this whole block
                            // runs only under the NonEqualTypesMOVE rule; global data blocks keep
                            // their own type.
                            if ((blockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Instance) &&
                                result.GateException == GateCheckExceptionRule.NonEqualTypesMOVE)
                            {
                                result.ResetPossibleTypes();
                            }
                            else
                            {
                                int sid;
                                var possibleTypeForIdent = possibleType;
                                var name = this.GetTypeNameFromIdent(r.Ident, out sid);
                                result.SetPossibleTypes(GetSplType(sid, possibleTypeForIdent, name));

                                if (blockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Instance)
                                {
                                    result.PinBlockBL = IdentInfo.GetFBTCoreObjectFromIdent(r.Ident);
                                }
                            }
                        }
                        else if (blockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Optdb)
                        {
                            int lowWordRid;
                            string actualTypeName;
                            lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);
                            actualTypeName = this.GetTypeNameFromIdent(r.Ident, out lowWordRid);
                            result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);
                            if (result.PinNavItem != null)
                            {
                                result.SetPossibleTypes(
                                    GetSplType(lowWordRid, possibleType, actualTypeName),
                                    GetSplTypeNoRid(TypeClass.UDT, "Struct"));
                            }
                        }
                        else if (blockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Standard)
                        {
                            int lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);
                            string actualTypeName = this.GetTypeNameFromIdent(r.Ident, out lowWordRid);
                            result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);
                            if (result.PinNavItem != null)
                            {
                                result.SetPossibleTypes(GetSplType(lowWordRid, possibleType, actualTypeName));
                            }
                        }
                    }
                    else if (possibleType == TypeClass.Array)
                    {
                        bool subTypesAreEqual;
                        if (!GetArrayTypeInfoFromIdent(r.Ident, result, out subTypesAreEqual))
                        {
                            result.ResetPossibleTypes();
                            return;
                        }

                        if (!CheckArraysSubTypeOnMove(result))
                        {
                            result.ResetPossibleTypes();
                            return;
                        }
                        if (!CheckArrayDimensionsOnMove(result))
                        {
                            result.ResetPossibleTypes();
                            return;
                        }

                        // Without an array layout in PinNavItem no candidate remains; with one,
                        // the type name comes from that layout.
                        if (result.PinNavItem == null)
                        {
                            result.ResetPossibleTypes();
                        }
                        else
                        {
                            var currentTypeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(r.Ident, result.PinNavItem);
                            result.SetPossibleTypes(GetSplTypeNoRid(possibleType, currentTypeName));
                        }
                    }
                    else if (possibleType == TypeClass.DateAndTime || possibleType == TypeClass.StructuredDataType)
                    {
                        int sid;
                        var x = this.GetTypeNameFromIdent(r.Ident, out sid);
                        result.SetPossibleTypes(GetSplType(sid, possibleType, x));
                    }
                    else if (IdentInfo.IsUserType(possibleType))
                    {
                        result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);

                        int sid;
                        var x = this.GetTypeNameFromIdent(r.Ident, out sid);
                        result.SetPossibleTypes(GetSplType(sid, possibleType, x));
                    }
                    else if (possibleType == TypeClass.Block_FB || possibleType == TypeClass.InstBlock || possibleType == TypeClass.Block_IEC_FB)
                    {
                        if (!(r.Ident is IMultInstAccess))
                        {
                            int rid;
                            var x = this.GetTypeNameFromIdent(r.Ident, out rid);
                            result.SetPossibleTypes(GetSplType(rid, possibleType, x));
                            result.PinBlockBL = IdentInfo.GetFBTCoreObjectFromIdent(r.Ident);
                        }
                        else
                        {
                            int sid;
                            var x = this.GetTypeNameFromIdent(r.Ident, out sid);
                            result.SetPossibleTypes(GetSplType(sid, possibleType, x));
                        }
                    }

                    // On plus targets a data block operand also gets the DB_ANY type, unless a
                    // DataRef candidate is already there. For example, a global data block then
                    // ends with its own type plus DB_ANY.
                    if (r.Ident is IDBBlock)
                    {
                        bool addAnyUdt = true;

                        for (int i = 0; i < result.PossibleTypes.Length; i++)
                        {
                            if (result.PossibleTypes[i].TypeClass == TypeClass.DataRef)
                            {
                                addAnyUdt = false;
                                break;
                            }
                        }

                        if (!this.IsPlusTarget)
                        {
                            addAnyUdt = false;
                        }

                        if (addAnyUdt)
                        {
                            result.AddPossibleType(GetSplTypeNoRid(TypeClass.DataRef, "DB_ANY"));
                        }
                    }

                    // Operands that refer to an access also accept Variant, and the expected type
                    // becomes Variant.
                    if (IdentInfo.IsRefToAccess(r.Ident))
                    {
                        result.AddPossibleType(GetSplTypeNoRid(TypeClass.Variant, "Variant"));
                        result.ExpectedType = TypeClass.Variant;
                    }
                }

                // Ends the loop after the first master reference, so later references never change
                // the result.
                break;
            }
            // Runs only when the master pin gave no candidate. Possible types stay empty; the
            // slave operand's ref id is recorded instead.
            if (result.PossibleTypes.Length == 0)
            {
                // we have to search for an operand on the slave pin
                foreach (IFLDReference r in result.Part.AccessHelper.GetConnections().Where(con => con.Pin.UId.Name == slavePin && (con.Wire != null)).Select(
                                               con => con.Wire.AccessHelper.GetReferences().FirstOrDefault()).Where(
                        r => r != null).Where(
                            r =>
                        r.UId !=
                        result.ActualUid))
                {
                    var possibleType = IdentInfo.TypeFromIdentForSyntaxCheck(r.Ident, this.IsPlusTarget, result.GateException);
                    switch (possibleType)
                    {
                        case TypeClass.Undef:
                        case TypeClass.Unknown:
                            break;
                        default:
                            // The first slave operand of a known type sets RefIdsMove and ends the
                            // method; Undef and Unknown operands are skipped.
                            result.RefIdsMove = new[] { r.Ident.RefId };
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Fills PinStringLen and PinTypeName for call boxes. The values come from the block
        /// interface when there is no code block and from the called block's data view otherwise.
        /// Both start empty, so a failed lookup leaves length 0 and an empty name.
        /// </summary>
        private void GetPinItemsCallboxString(PossiblePinTypesResult result)
        {
            result.PinStringLen = 0;
            result.PinTypeName = string.Empty;

            // Non-call parts return right after the reset.
            var callPart = result.Part?.AsCallPart;

            if (callPart == null)
            {
                return;
            }

            // Without a code block the parameter info is used if it is present. Instruction parts
            // instead go through the member navigator.
            if (callPart.CodeBlock == null)
            {
                if (result.BlockInterfaceInfo != null && result.BlockParameterInfo != null)
                {
                    // The type name is taken even when the interface is invalid; the string length
                    // needs a valid interface and a member.
                    result.PinTypeName = result.BlockParameterInfo.Type.Name;
                    if (result.BlockInterfaceInfo.IsValid())
                    {
                        var member = result.BlockParameterInfo.GetMember();
                        if (member != null)
                        {
                            if (member.TypeData.IsAnyString)
                            {
                                result.PinStringLen = (uint)member.TypeData.MaxStringLength;
                            }
                        }
                    }
                }
                else if (callPart.AsInstructionPart != null)
                {
                    string actualTypeName;
                    var member = this.GetPinMemberNavigatorCallbox(result, out actualTypeName);
                    result.PinTypeName = actualTypeName;
                    if (member != null)
                    {
                        if (member != null && member.TypeData.IsAnyString)
                        {
                            result.PinStringLen = (uint)member.TypeData.MaxStringLength;
                            result.PinTypeName = member.TypeName;
                        }
                    }
                }
            }
            else
            {
                // With a code block, a valid type operand is required; the pin name is resolved
                // against the block type and looked up as a one-element access path.
                if (this.IsTypeOperandValid(result))
                {
                    var blockTypeClass = this.ResolveBlockType(callPart);
                    var paramName = this.GetPinName(callPart, result.Pin, blockTypeClass);
                    var dataView = result.TypeOperand.GetMemberDataView();

                    if (dataView != null && !dataView.IsDisposed)
                    {
                        // Only a symbolic match counts. The type name is set for any member found,
                        // and the length only for strings.
                        var res = dataView.Lookup(new AccessPath(new List<string> { paramName }));
                        if (res.State == AccessLookupResult.FoundSymbolicAccess)
                        {
                            var parameterInstance = res.Member;
                            if (parameterInstance != null)
                            {
                                if (parameterInstance.TypeData.IsAnyString)
                                {
                                    result.PinStringLen = (uint)parameterInstance.TypeData.MaxStringLength;
                                }
                                result.PinTypeName = parameterInstance.TypeName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the interface member behind the pin and its type name, or null with an empty
        /// name. Instructions use their library code block; call parts look the parameter name up
        /// in the called block's data view.
        /// </summary>
        private IMember GetPinMemberNavigatorCallbox(PossiblePinTypesResult result, out string typeName)
        {
            typeName = string.Empty;

            if (result.Instruction != null)
            {
                // For instructions the result depends only on the library member; a null member
                // returns null without trying the call-part path.
                var member = GetLibParamMember(result);

                if (member != null)
                {
                    typeName = member.TypeName;
                    // Array members report the name without constants, for example a declared
                    // bound written as a constant is left out of the name.
                    if (member.TypeData.IsArray)
                    {
                        typeName = member.TypeData.GetTypeNameWithoutConstants();
                    }
                    return member;
                }
            }
            else if (result.Part?.AsCallPart != null)
            {
                if (result.BlockParameterInfo != null)
                {
                    var parameterDataView = result.TypeOperand?.GetMemberDataView();
                    if (parameterDataView != null && !parameterDataView.IsDisposed)
                    {
                        // The access path holds the single parameter name from the block parameter
                        // info.
                        var accPath = new AccessPath { { result.BlockParameterInfo.Name } };
                        var res = parameterDataView.Lookup(accPath);
                        if (res.State == AccessLookupResult.FoundSymbolicAccess)
                        {
                            var parameterInstance = res.Member;

                            typeName = parameterInstance.TypeName;
                            if (parameterInstance.TypeData.IsArray)
                            {
                                typeName = parameterInstance.TypeData.GetTypeNameWithoutConstants();
                            }
                            return parameterInstance;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks and resolves specific polymorphic box.
        /// </summary>
        /// <param name="result">current possible pin type evaluation result</param>
        protected override void CheckAndResolveSpecificPolymorphicBox(PossiblePinTypesResult result)
        {
            // Clears the expected type before the box search, which itself clears navigation and
            // block data; the search's boolean result is not used.
            result.ExpectedType = TypeClass.Unknown;
            this.GetExpectedDatatypeFromBox(result);
        }

        /// <summary>
        /// Returns the concrete FB type name for a call box pin and sets PinBlockBL as a side
        /// effect. Library instructions use the parameter's template or declared type, and call
        /// parts use the called block's member. An empty string means nothing was found.
        /// </summary>
        private string GetPinItemsCallboxFBT(PossiblePinTypesResult result)
        {
            string actualTypeName = string.Empty;

            var instr = result.Instruction;
            var libParam = result.LibraryParameterInfo;

            if (instr != null && libParam != null)
            {
                if (!string.IsNullOrEmpty(libParam.TemplateReferenceType))
                {
                    // A template parameter may resolve to several types; the last one in the list
                    // is used.
                    var typeList = instr.LibraryElementServices.GetTemplateParameterTypes(libParam.TemplateReferenceType, "Siemens.Welrator.IECPL");
                    if (typeList.Count > 0)
                    {
                        var type = typeList[typeList.Count - 1];
                        actualTypeName = type.Name;
                        // Only instance-block and IEC FB types set PinBlockBL; other template
                        // types give just the name.
                        if (type.TypeClass == TypeClass.InstBlock || type.TypeClass == TypeClass.Block_IEC_FB)
                        {
                            result.PinBlockBL = IdentInfo.GetPinExtendedTypeFBT(instr, type);
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(libParam.Type.Name))
                {
                    result.PinBlockBL = IdentInfo.GetPinExtendedTypeFBT(instr, libParam.Type);
                    actualTypeName = libParam.Type.Name;
                }
            }
            else
            {
                // Parts without a library instruction fall back to the call part's data view, as
                // in the string lookup.
                if (result.Part?.AsCallPart != null && this.IsTypeOperandValid(result))
                {
                    var blockTypeClass = this.ResolveBlockType(result.Part);
                    var paramName = this.GetPinName(result.Part, result.Pin, blockTypeClass);
                    var dataView = result.TypeOperand.GetMemberDataView();
                    if (dataView != null && !dataView.IsDisposed)
                    {
                        var res = dataView.Lookup(new AccessPath(new List<string> { paramName }));
                        if (res.State == AccessLookupResult.FoundSymbolicAccess)
                        {
                            var parameterInstance = res.Member;
                            if(parameterInstance != null)
                            {
                                actualTypeName = parameterInstance.TypeName;
                                result.PinBlockBL = parameterInstance.TypeData.GetExternalBlockLogic();
                            }
                        }
                    }
                }
            }
            return actualTypeName;
        }

        /// <summary>
        /// Sets the possible types of a structured or DTL pin from the library parameter's template
        /// or declared type. Call parts use the called block's member instead. When nothing
        /// resolves, the candidates are left unchanged.
        /// </summary>
        private void GetPinItemsCallboxSDT(PossiblePinTypesResult result)
        {
            string pinName;
            bool bLibrary;
            // The library parameter name is used as the lookup name when present; otherwise the
            // pin's id string is kept, though only library names are used directly below.
            if (result.LibraryParameterInfo != null)
            {
                pinName = result.LibraryParameterInfo.Name;
                bLibrary = true;
            }
            else
            {
                pinName = result.Pin.UId.ToString();
                bLibrary = false;
            }

            var instr = result.Instruction;
            var libParam = result.LibraryParameterInfo;

            if (instr != null)
            {
                if (libParam != null)
                {
                    if (!string.IsNullOrEmpty(libParam.TemplateReferenceType))
                    {
                        var typeList = instr.LibraryElementServices.GetTemplateParameterTypes(
                            libParam.TemplateReferenceType, "Siemens.Welrator.IECPL");
                        if (typeList.Count > 0)
                        {
                            var splType = typeList[typeList.Count - 1];
                            // Uses the last resolved template type, converted to a software type
                            // with its low-word rid.
                            result.SetPossibleTypes(IdentInfo.GetLowWordRidFromOperandSoftwareType(splType));
                            return;
                        }
                    }
                    else if (libParam.Type.Name != null)
                    {
                        result.SetPossibleTypes(IdentInfo.GetLowWordRidFromOperandSoftwareType(libParam.Type));
                        return;
                    }
                }
            }
            else
            {
                // Non-instruction parts need a call part with a valid type operand.
                if (result.Part?.AsCallPart != null && this.IsTypeOperandValid(result))
                {
                    var blockTypeClass = this.ResolveBlockType(result.Part);
                    string paramName;

                    // A library parameter name takes priority; otherwise the pin name is resolved
                    // against the block type.
                    if (bLibrary)
                    {
                        paramName = pinName;
                    }
                    else
                    {
                        paramName = this.GetPinName(result.Part, result.Pin, blockTypeClass);
                    }

                    var dataView = result.TypeOperand.GetMemberDataView();

                    if (dataView != null && !dataView.IsDisposed)
                    {
                        var res = dataView.Lookup(new AccessPath(new List<string> { paramName }));
                        if (res.State == AccessLookupResult.FoundSymbolicAccess)
                        {
                            var parameterInstance = res.Member;
                            if (parameterInstance != null)
                            {
                                // Keeps only the low 16 bits of the rid, sign-extended by the
                                // arithmetic shift. For example, 0x00030005 becomes 5, and
                                // 0x00038001 becomes -32767.
                                var iRid = (int)parameterInstance.TypeData.RId << 16 >> 16;
                                result.SetPossibleTypes(GetSplType(
                                    iRid, parameterInstance.TypeData.OperandType, parameterInstance.TypeName));
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the pin.
        /// </summary>
        /// <param name="part">The part.</param>
        /// <param name="pin">The pin instance.</param>
        /// <param name="blockType">Type of the block.</param>
        private string GetPinName(IFLDPart part, IFLDPinInstance pin, TypeClass blockType)
        {
            // This method and the helpers after it forward unchanged to the net check, so their
            // behaviour is set by the object given to the constructor.
            return NetCheckForFLDPossiblePinTypes.GetPinName(part, pin, blockType);
        }

        private TypeClass ResolveBlockType(IFLDPart part)
        {
            return NetCheckForFLDPossiblePinTypes.ResolveBlockType(part);
        }

        private bool CheckOperand(IFLDReference r, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId)
        {
            return NetCheckForFLDPossiblePinTypes.CheckOperand(r, part, pin, fldConnectionUId);
        }

        /// <summary>
        /// Callers wrap this in using, so the silent recheck ends when the block exits, including
        /// on an early return.
        /// </summary>
        private IDisposable RecheckMasterIdentWithoutErrorMessage()
        {
            return NetCheckForFLDPossiblePinTypes.RecheckMasterIdentWithoutErrorMessage();
        }

        /// <summary>
        /// Gets the expected datatype from box.
        /// </summary>
        /// <param name="result">type evaluation result</param>
        /// <returns>true if targets pin type is determined</returns>
        private bool GetExpectedDatatypeFromBox(PossiblePinTypesResult result)
        {
            // Takes the possible types from operands on other pins of the same type and direction.
            // It returns false only when no candidates exist on entry. Every later matching
            // connection with a usable operand sets the result again, so the last one wins.
            ISplSwType[] possibleTypes = result.PossibleTypes;
            result.PinNavItem = null;
            result.PinBlockBL = null;
            result.ExpectedType = TypeClass.Unknown;

            // With no starting candidates nothing is searched, and the navigation fields stay
            // cleared.
            if (possibleTypes.Length == 0)
            {
                return false;
            }

            TypeClass myTypeClass = result.Pin.Type;

            PinDirection dir = PinDirection.Unknown;
            // Only the polymorphic complete check compares against input pins. Otherwise only
            // connections whose direction is Unknown are looked at.
            if (result.GateException == GateCheckExceptionRule.PolyMorphBoxSimpleCompleteTypeCheck)
            {
                dir = PinDirection.Input;
            }

            foreach (IFLDPartConnection con in result.Part.AccessHelper.GetConnections())
            {
                // Skips the pin being evaluated and pins declared with a different type class.
                if (con.Pin.Dir == dir)
                {
                    if (con.Pin.UId != result.Pin.UId && con.Pin.Type == myTypeClass)
                    {
                        if (con.Wire != null)
                        {
                            IFLDReference r = con.Wire.AccessHelper.GetReferences().FirstOrDefault();
                            if (r != null)
                            {
                                TypeClass possibleType = IdentInfo.TypeFromIdentForSyntaxCheck(r.Ident, this.IsPlusTarget, result.GateException);

                                switch (possibleType)
                                {
                                    case TypeClass.Undef:
                                    case TypeClass.Unknown:
                                        // continue moves on to the next connection, so untyped
                                        // operands never end the search.
                                        continue;
                                    default:
                                        using (RecheckMasterIdentWithoutErrorMessage())
                                        {
                                            if (CheckOperand(r, result.Part, con.Pin, con.UId))
                                            {
                                                int lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);

                                                // A cleanly parsed nullable constant offers Real
                                                // first and then its own type, as in the MOVE logic.
                                                if (possibleType == TypeClass.NullableConstant &&
                                    r.Ident is IConstant && (((IConstant)r.Ident).FormatFlags & ConstantFormatFlags.StringParseErrorsDefaulted) == 0)
                                                {
                                                    result.SetPossibleTypes(GetSplType(IdentInfo.SimpleTypeToLowWordRid(TypeClass.Real, false), TypeClass.Real, "Real"),
                                                        GetSplType(lowWordRid, possibleType, EnumConverter.ToString(possibleType)));
                                                }
                                                else
                                                {
                                                    int retVal;
                                                    var currentTypeName = this.GetTypeNameFromIdent(r.Ident, out retVal);
                                                    result.SetPossibleTypes(GetSplType(retVal, possibleType, currentTypeName));
                                                }

                                                // Data blocks are split by kind as in the compare
                                                // box: global and standard use their own type,
                                                // optimized ones add "Struct", and any other kind
                                                // uses its own type.
                                                if (possibleType == TypeClass.Block_DB || possibleType == TypeClass.DataRef)
                                                {
                                                    if (r.Ident is IDBBlock)
                                                    {
                                                        var dbType = ((IDBBlockInternal)r.Ident).TypeOfDB;

                                                        if (dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Global ||
                                                            dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Standard)
                                                        {
                                                            int rid;
                                                            var possibleTypeForIdent = possibleType;
                                                            var currentTypeName = this.GetTypeNameFromIdent(r.Ident, out rid);
                                                            result.SetPossibleTypes(GetSplType(rid, possibleTypeForIdent, currentTypeName));
                                                        }
                                                        else if (dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Optdb)
                                                        {
                                                            string actualTypeName;
                                                            lowWordRid = IdentInfo.SimpleTypeToLowWordRid(possibleType, false);
                                                            actualTypeName = this.GetTypeNameFromIdent(r.Ident, out lowWordRid);
                                                            result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);

                                                            result.SetPossibleTypes(GetSplType(lowWordRid, possibleType, actualTypeName),
                                                                GetSplTypeNoRid(TypeClass.UDT, "Struct"));
                                                        }
                                                        else
                                                        {
                                                            int rid;
                                                            var possibleTypeForIdent = possibleType;
                                                            var currentTypeName = this.GetTypeNameFromIdent(r.Ident, out rid);
                                                            result.SetPossibleTypes(GetSplType(rid, possibleTypeForIdent, currentTypeName));
                                                        }
                                                    }
                                                }
                                                else if (possibleType == TypeClass.Array)
                                                {
                                                    bool subTypesAreEqual;
                                                    if (!GetArrayTypeInfoFromIdent(r.Ident, result, out subTypesAreEqual))
                                                    {
                                                        result.ResetPossibleTypes();
                                                    }
                                                    else
                                                    {
                                                        var currentTypeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(r.Ident, result.PinNavItem);
                                                        result.SetPossibleTypes(GetSplTypeNoRid(possibleType, currentTypeName));
                                                    }
                                                }
                                                else if (possibleType == TypeClass.DateAndTime || possibleType == TypeClass.StructuredDataType)
                                                {
                                                    int sid;
                                                    var possibleTypeForIdent = possibleType;
                                                    var x = this.GetTypeNameFromIdent(r.Ident, out sid);
                                                    result.SetPossibleTypes(GetSplType(sid, possibleTypeForIdent, x));
                                                }
                                                else if (IdentInfo.IsUserType(possibleType))
                                                {
                                                    result.PinNavItem = GetUDTStructTypeInfoFromIdent(r.Ident, this.IsPlusTarget);
                                                    int sid;
                                                    var x = this.GetTypeNameFromIdent(r.Ident, out sid);
                                                    // The user-type and FB branches store their
                                                    // candidate in the local possibleTypes array, which
                                                    // the DB_ANY check below reads.
                                                    possibleTypes = new[] { GetSplType(sid, possibleType, x) };
                                                }
                                                else if (possibleType == TypeClass.Block_FB || possibleType == TypeClass.InstBlock || possibleType == TypeClass.Block_IEC_FB)
                                                {
                                                    if (!(r.Ident is IMultInstAccess))
                                                    {
                                                        int rid;
                                                        string actualTypeName;
                                                        actualTypeName = this.GetTypeNameFromIdent(r.Ident, out rid);
                                                        possibleTypes = new[] { GetSplType(rid, possibleType, actualTypeName) };

                                                        result.PinBlockBL = IdentInfo.GetFBTCoreObjectFromIdent(r.Ident);
                                                    }
                                                    else
                                                    {
                                                        int sid;
                                                        var x = this.GetTypeNameFromIdent(r.Ident, out sid);
                                                        possibleTypes = new[] { GetSplType(sid, possibleType, x) };
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }


                                // Under the polymorphic complete check on plus targets, DB_ANY is
                                // appended to the local possibleTypes array unless it already
                                // holds a DataRef.
                                if (r.Ident is IDBBlock)
                                {
                                    if (result.GateException == GateCheckExceptionRule.PolyMorphBoxSimpleCompleteTypeCheck)
                                    {
                                        bool addAnyUdt = true;

                                        for (int i = 0; i < possibleTypes.Length; i++)
                                        {
                                            if (possibleTypes[i].TypeClass == TypeClass.DataRef)
                                            {
                                                addAnyUdt = false;
                                                break;
                                            }
                                        }

                                        if (!IsPlusTarget)
                                        {
                                            addAnyUdt = false;
                                        }

                                        if (addAnyUdt)
                                        {
                                            possibleTypes = new List<ISplSwType>(possibleTypes)
                                            {
                                                GetSplTypeNoRid(TypeClass.DataRef, "DB_ANY")
                                            }.ToArray();
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // true means only that candidates existed on entry, not that an operand was found.
            return true;
        }

        private IMemberContainer GetUDTStructTypeInfoFromIdent(IIdent ident, bool isPlusTarget)
        {
            return NetCheckForFLDPossiblePinTypes.GetUDTStructTypeInfoFromIdent(ident, isPlusTarget);
        }


        /// <summary>
        /// Finds the member named by the library parameter in the interface of the instruction's
        /// code block for this compile unit. It returns null for non-instruction parts or when any
        /// step is missing.
        /// </summary>
        private static IMember GetLibParamMember(PossiblePinTypesResult result)
        {
            IBlock codeBlock = null;
            if (result?.Part?.AsInstructionPart != null)
            {
                // Each null-conditional step ends in a null code block when there is no
                // instruction, no usage at this location or no implementation.
                codeBlock = result.Instruction?.GetInstructionUsageForLocation(result.SupportRefId, result.Part.AsInstructionPart.GenericInterfaceUId)?.InstructionImplementation?.GetCodeBlock("Siemens.Welrator.IECPL", false);
            }

            if (codeBlock == null)
            {
                return null;
            }
            else
            {
                // The data view covers all interface elements.
                var iData = codeBlock.BlockInterface.CreateDataView(ViewElements.All);

                // A missing parameter name is looked up as an empty string, so only a symbolic
                // match returns a member.
                var res = iData.Lookup(new AccessPath { { result.LibraryParameterInfo?.Name ?? string.Empty } });
                if (res.State == AccessLookupResult.FoundSymbolicAccess)
                {
                    return res.Member;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the base evaluation first. Parts in template auto mode whose source type is neither
        /// integer-like nor real then get the single NotChosen type.
        /// </summary>
        protected override void GetPinType(PossiblePinTypesResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            base.GetPinType(result);
            // For example, an auto-mode part whose source type is integer or real keeps the base
            // result; any other known source type is reset to NotChosen.
            if (result.Part.PartAttributes.IsAutoModeIsActivatedForAnyTemplateType())
            {
                // Undef and NotChosen source types are still unresolved, so they keep the base
                // result.
                if (result.Part.SrcType != TypeClass.Undef && result.Part.SrcType != TypeClass.NotChosen)
                {
                    if (!IdentInfo.IsIntOrUnsignedIntOrUnorderedType(result.Part.SrcType) &&
                        !IdentInfo.IsAnyReal(result.Part.SrcType))
                    {
                        result.SetPossibleTypes(GetSplTypeNoRid(TypeClass.NotChosen, "NotChosen"));
                    }
                }
            }
        }

        /// <summary>
        /// Records the pin number for numbered parameter pins of call parts that are not
        /// instruction parts; pins without a number leave CallParameterNumber unset.
        /// </summary>
        private static void SetCallParameterNumber(IFLDPart part, IFLDPinInstance pin, PossiblePinTypesResult possibleResult)
        {
            if (part?.AsCallPart != null)
            {
                if (part?.AsInstructionPart == null && pin.UId.Name == PinNames.Parameter)
                {
                    if (pin.UId.PinNumber.HasValue)
                    {
                        possibleResult.CallParameterNumber = pin.UId.PinNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one result per call, filled from the part and pin and the current target
        /// settings, then evaluates it. part must not be null, because its Net is read before any
        /// null-conditional access.
        /// </summary>
        public IPossiblePinTypesResult GetPinType(IFLDGate gate, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId, int actualUid)
        {
            // Instruction, BlockInterfaceInfo and TypeOperand are null for parts that are not
            // instructions or calls, or have no code block; the later lookups test for this.
            var possibleResult = new PossiblePinTypesResult
            {
                Part = part,
                Gate = gate,
                Pin = pin,
                ActualUid = actualUid,
                SupportRefId = part.Net.Dependency.CompileUnit.RefID,
                IsPlusTarget = IsPlusTarget,
                TargetType = TargetType,
                FldConnectionUId = fldConnectionUId,
                Instruction = part?.AsInstructionPart?.GenericInterface,
                BlockInterfaceInfo = part?.AsCallPart?.BlockIF,
                TypeOperand = part?.AsCallPart?.CodeBlock?.Ident as ITypeOperand,
            };
            // The parameter number is set before evaluation, so the type logic can use it.
            SetCallParameterNumber(part, pin, possibleResult);
            GetPinType(possibleResult);
            return possibleResult;
        }

        /// <summary>
        /// Inputs take the original type from the part's destination type and every other direction
        /// from its source type.
        /// </summary>
        protected override void SetOriginalTypeInputLenEqualsOutputLen(PossiblePinTypesResult result)
        {
            if (result.Pin.Dir == PinDirection.Input)
            {
                result.OriginalPinType = TypeSystemUtilities.ToOperandSoftwareType(result.Part.DestType, false);
            }
            else
            {
                result.OriginalPinType = TypeSystemUtilities.ToOperandSoftwareType(result.Part.SrcType, false);
            }
        }
    }
}
