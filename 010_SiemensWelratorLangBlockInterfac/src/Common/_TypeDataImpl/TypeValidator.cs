/*
 * Validates the declared type of every member in a block interface and stores any resulting type
 * error on the declaration under MemberProperty.TypeData. CheckTypes walks a structural view of
 * the declaration and sends base members to CheckBaseMember and all others to CheckMember, which
 * reparses the line and runs CheckSingleMember. CheckSingleMember chains four checks: extension
 * plugins, general context rules, external-type rules and named-value-type rules, and the first
 * error found wins. Most failing checks go through SetTypeError, which records the error and, only
 * while a type is being set, may also invalidate the line's type data. The shared m_Mode field
 * selects which checks run and how errors are written, so entry points save it, set it and restore
 * it around each run.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common._InterfaceExtensionManager;
using Siemens.Welrator.Lang.BlockInterface.Common.Corx;
using Siemens.Welrator.Lang.BlockInterface.Common.External;
using Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.EventHandling;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.NamedValueTypes;
using Siemens.Welrator.Lang.BlockInterface.TypeData;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Common.Interfaces.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.LibraryManager;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ValidationResult = Siemens.Welrator.Lang.BlockInterface.Core.Storage.ValidationResult;
using RuntimeId = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    /// <summary>
    /// Utility to check types of a declaration.
    /// </summary>
    [DebuggerDisplay("{m_Declaration}")]
    internal sealed class TypeValidator
    {
        /// <summary>
        /// The declaration whose members are checked. It is fixed for the validator's lifetime and
        /// is never null, because the constructor rejects null.
        /// </summary>
        private readonly IDeclaration m_Declaration;
        /// <summary>
        /// Capability cache of the target device. The constructor reads it, and CheckType reads it
        /// again before each single-member check. When it is null, the device capability checks are
        /// skipped.
        /// </summary>
        private IMDDCache m_MDD;
        /// <summary>
        /// Lazily filled by ExternalValidators from the declaration's extension manager, then
        /// reused.
        /// </summary>
        private IValidationExtension[] m_TypeValidators;

        /// <summary>
        /// Current operating mode. It is Validate (0) between runs, and CheckTypes refuses to start
        /// unless it is Validate.
        /// </summary>
        private Mode m_Mode;

        /// <summary>
        /// Created on first use in ExternalTypeChecks and then reused for later members of the same
        /// declaration.
        /// </summary>
        private UnitAccessChecker m_UnitAccessChecker;
        /// <summary>
        /// Filled on first access through the NamedValueTypeValidator property.
        /// </summary>
        private IExternalTypeDataValidator m_NamedValueTypeValidator;

        /// <summary>
        /// Throws ArgumentNullException for a null declaration and captures its capability cache at
        /// construction time.
        /// </summary>
        public TypeValidator(IDeclaration decl)
        {
            m_Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            m_MDD = decl.GetMDD();
        }

        private IDeclaration Declaration {get {return m_Declaration;}}
        private IMDDCache MDD { get { return m_MDD; } }

        /// <summary>
        /// Gets the named-value-type validator from the shared factory on first access, caches it,
        /// and returns the cached instance afterwards.
        /// </summary>
        private IExternalTypeDataValidator NamedValueTypeValidator
        {
            get
            {
                return m_NamedValueTypeValidator
                   ?? (m_NamedValueTypeValidator = ExternalTypeDataValidationFactory.Instance.GetNamedValueTypeValidator(Declaration));
            }
        }

        /// <summary>
        /// All extension plugins to validate <see cref="ITypeData"/> using
        /// <see cref="IValidationExtension.ValidateType"/>.
        /// </summary>
        public IValidationExtension[] ExternalValidators
        {
            // The extension manager is asked only once. Later calls return the cached array,
            // including an empty one.
            get { return m_TypeValidators ?? (m_TypeValidators = Declaration.GetExtensionManager().GetValidationExtensions()); }
        }

        /// <summary>
        /// A new factory instance is created on every access, so nothing is cached between calls.
        /// </summary>
        private ISystemDataTypeUtilitiesFactory SystemDataTypeUtilitiesFactory
        {
            get { return new SystemDataTypeUtilitiesFactory(); }
        }

        #region Checking

        /// <summary>
        /// Checks the entire interface of this block.
        /// </summary>
        public void CheckTypes(bool rebuild, bool overwriteErrors)
        {
            // Guards against re-entry. Runs do not nest, because the mode must be back at Validate
            // before a new run may start.
            if (m_Mode != Mode.Validate) throw new InvalidOperationException("Cannot build while another build is active.");
            // A rebuild sets the UpdateDependencies bit (Rebuild and UpdateDependencies share the
            // value 2), which lets base members resolve library blocks again and changes how
            // CheckMember stores reparsed types.
            if (rebuild) m_Mode = Mode.Rebuild;
            // Every view element except the basic view is included, so the walk covers the members
            // this view exposes.
            IMemberStructuralView structuralView = Declaration.CreateStructuralView(ViewElements.All & ~ViewElements.BasicView);
            foreach (Member member in structuralView)
            {
                // Base members get their own check, which covers block logic and the FBT rule
                // only. Every other member goes through the full member check.
                if (member.IsBase)
                {
                    CheckBaseMember(member);
                }
                else
                {
                    // The overwriteErrors flag is passed down so that existing errors on external
                    // types can be kept.
                    CheckMember(member, overwriteErrors);
                }
            }
            // The mode is reset so that later single-member calls and new runs see Validate again.
            m_Mode = Mode.Validate;
        }

        /// <summary>
        /// Re-validates a member and updates its type errors.
        /// </summary>
        public void ReValidateMember(IMemberPrivate member)
        {
            if (member.IsBase)
            {
                CheckBaseMember(member);
            }
            else
            {
                CheckMember(member);
            }
        }

        /// <summary>
        /// Validates one member's type outside a full run. When settingType is true the mode is
        /// SettingType (3), so errors may also invalidate the member's type data through
        /// SetTypeError. Otherwise the mode is SingleLine (1). Section members and members whose
        /// InsideExternal is not External return without any check, and data views throw.
        /// </summary>
        public void CheckType(IMemberPrivate member, bool settingType)
        {
            IMemberView memberView = member.MemberView;
            if (memberView is IMemberDataView) throw new NotSupportedException("validation is not supported for data views!");
            if (member.IsSection) return;
            if (member.InsideExternal != TypeDataKind.External) return;
            ViewElements prevViewElement = ViewElements.None;

            // need to switch view elements to get complete type errors
            if (member.TypeData.IsMultiInstance)
            {
                prevViewElement = memberView.ViewElements;
                memberView.SwitchViewElements(ViewElements.BasicView, false);
            }
            // The capability cache is fetched again because the target may have changed since
            // construction.
            m_MDD = Declaration.GetMDD();
            // The previous mode is saved so that a call made during another run hands control back
            // in the state it found.
            Mode oldMode = m_Mode;
            m_Mode = settingType ? Mode.SettingType : Mode.SingleLine;
            // The result is not returned. Callers read the error from the declaration.
            CheckSingleMember((Member) member);

            // restore view elements
            if (prevViewElement != ViewElements.None)
            {
                memberView.ViewElements = prevViewElement;
            }
            m_Mode = oldMode;
        }

        /// <summary>
        /// Checks and sets type errors of a single member.
        /// </summary>
        private CompilerMessage CheckSingleMember(
            IMemberPrivate member)
        {
            ITypeDataPrivate td = member.TypeDataPrivate;
            bool hadError = Declaration.GetError(member.MemberID, MemberProperty.TypeData) != null;
            CompilerMessage error =
                CheckAgainstExtensions(member, td)
                ?? GeneralTypeChecks(member, td)
                ?? ExternalTypeChecks(member, td)
                ?? NamedValueTypeChecks(member, td);
            if (error == null)
            {
                Declaration.SetError(member.MemberID, MemberProperty.TypeData, null);
                if (hadError) Declaration.EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(Declaration,
                    member.MemberID, MemberProperty.TypeData, EventCause.Validate, null, null));
            }
            return error;
        }

        /// <summary>
        /// Checks a base member. Its type must carry external block logic and must be an FBT unless
        /// the unit-test context is active. Library base types stop after those two tests, and all
        /// other base types also get the general checks. Extension, external and named-value checks
        /// never run for base members.
        /// </summary>
        private void CheckBaseMember(IMemberPrivate baseMember)
        {
            ITypeDataPrivate td = baseMember.TypeDataPrivate;
            // A base type without block logic is a leftover reference.
            if (td.GetExternalBlockLogic() == null)
            {
                // find zombies and resolve those to NULL
                if ((m_Mode & Mode.UpdateDependencies) != 0)
                {
                    // A resolve is tried only in modes with the UpdateDependencies bit, which are
                    // Rebuild and SettingType. The block logic is then read again below.
                    Declaration.StorageManager.GetLibraryTypeResolver().ResolveLibBlock(td.LibBlockRef, true, true);
                }
                if (td.GetExternalBlockLogic() == null)
                {
                    // Still unresolved after the resolve attempt, or no attempt was made, so the
                    // base type is rejected.
                    SetTypeError(baseMember, "MsgTypeNotAllowed");
                }
                return;
            }

            // BaseMember type can only be the base of an FBT, so we don't need the other checks
            if (!TypeDataUtilities.IsFBT(td) && !BlockInterfaceContext.NUnitTest)
            {
                SetTypeError(baseMember, "MsgTypeNotAllowed");
                return;
            }

            // Library base types are not checked here
            if (td.IsLibraryType)
            {
                return;
            }

            GeneralTypeChecks(baseMember, td);
        }

        /// <summary>
        /// Reparses and checks one non-section member and then recurses into plain structs. Calling
        /// it for a section is a precondition violation and throws.
        /// </summary>
        private void CheckMember(IMemberPrivate member, bool overwriteErrors = true)
        {
            if (member.IsSection)
            {
                throw new InvalidOperationException("should not see any sections here!");
            }

            IXmlPartLine part = member.GetLine();

            // When errors may not be overwritten, an external type keeps its current error unless
            // that error is MsgTypeUnknown. An unknown type is always rechecked. This early return
            // also skips the recursion into struct children.
            if (!overwriteErrors && part.TypeData.IsExternalType)
            {
                ICompileMessage error = Declaration.GetError(part.MemberID, MemberProperty.TypeData);
                if (error != null && error.FeedbackMessageId != "MsgTypeUnknown")
                {
                    return;
                }
            }

            // A constant updated while locked gets a fixed error written directly. The type is
            // neither reparsed nor run through the checks, and the type data is not invalidated.
            if (part.Has(MemberFlags.ConstUpdatedWhileLocked))
            {
                Declaration.SetError(part.MemberID, MemberProperty.TypeData,
                    CompilerErrorFactory.CreateTypeError("MsgExtensionMemoryConstUpdatedWhileLocked"));
            }
            else
            {
                // The reparse message and the check result are both handed to StoreReparsedType.
                // The last argument is false when the mode equals the value 2, which is the case
                // in a rebuild run.
                var reparseMessage = part.TryReparseType();
                CompilerMessage error = CheckSingleMember(member);
                part.StoreReparsedType(member, reparseMessage, error, m_Mode != Mode.UpdateDependencies);
            }
            // Plain structs are recursed after the member itself has been checked, so children are
            // validated with the parent's type already in place.
            if (TypeDataUtilities.IsPlainStruct(part.TypeData))
            {
                CheckStructsRecursively(member, overwriteErrors);
            }
        }

        /// <summary>
        /// Checks each child through CheckMember, which recurses further for nested plain structs,
        /// and then applies the struct-count check to the parent.
        /// </summary>
        private void CheckStructsRecursively(IMemberPrivate member, bool overwriteErrors)
        {
            foreach (Member child in member)
            {
                CheckMember(child, overwriteErrors);
            }

            // struct index is only known when assigning the type of the parent.
            // So here we do the struct count check at the end.
            if (member.TypeDataPrivate.RId.StructIndex == 255)
            {
                CompilerMessage error = CompilerErrorFactory.CreateTypeError("MsgNoOfStructsExceedsLimit", member.Name);
                SetTypeError(member, error);
            }
        }

        /// <summary>
        /// Applies context rules that do not depend on an external declaration: the parse result of
        /// the type, reference and array rules, string length, FBT placement, AT constructs, device
        /// capabilities, empty structs and string length conventions of the parameter sections. It
        /// returns the first error found, which in most branches is also recorded through
        /// SetTypeError. A null result means the type passed.
        /// </summary>
        private CompilerMessage GeneralTypeChecks(IMemberPrivate member, ITypeDataPrivate td)
        {
            // An invalid type reuses the error from parsing. If parsing left no error, the checks
            // continue as if the type were valid.
            if (!td.IsValid)
            {
                CompilerMessage typeError = td.TypeError;

                // A type whose display name is "AT construct" is reported as MsgTypeNotAllowed
                // with that name instead of its parse error.
                if (td.DisplayName == "AT construct")
                {
                    typeError = CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed",
                        "AT construct");
                }

                // An exact equality test, so only SingleLine matches here and SettingType (3) does
                // not. Overlay members are reparsed to obtain a fresh type error.
                if (m_Mode == Mode.SingleLine && member.IsOverlayMember)
                {
                    var line = member.GetLine();
                    line.TryReparseType();
                    typeError = line.TypeData.TypeError;
                }

                if (typeError != null)
                {
                    return SetTypeError(member, typeError);
                }
            }

            CompilerMessage error;

            IDeclaration decl = Declaration;
            bool createSysLib = BlockInterfaceContext.IsCreateSysLibActive;
            TypeClass operandType = td.OperandType;
            Section section = member.Section;

            // When context validation is disabled globally, the only remaining context rule is
            // that block-DB parameters are allowed in VarIn alone.
            if (GlobalContext.DisableBlockInterfaceContextValidation)
            {
                if (operandType == TypeClass.BlockDb && section != Section.VarIn) return SetTypeError(member, "MsgTypeNotAllowed");
            }
            else if (
                !createSysLib && decl.IsScopeOffline && !member.IsBase)
            {
                if (td.IsReference)
                {
                    error = IsReferenceAllowed(td, section, member.IsFirstLevelMember);
                    if (error != null)
                    {
                        return SetTypeError(member, error);
                    }
                }

                if (td.IsArray)
                {
                    error = CheckArray(member, section, td);
                    // CheckArray has already recorded its error through SetTypeError, so it is
                    // returned without being set again.
                    if (error != null) {
                        return error;
                    }
                }

                if (td.IsAnyString && td.StringLength != null)
                {
                    ((TypeData.TypeDataString)td).CheckStringLength();

                    var typeError = td.TypeError;
                    if (typeError != null)
                    {
                        // A string length error is recorded without invalidating the type data.
                        return SetTypeError(member, td.TypeError, false);
                    }
                }

                MemberContext ctx = member.Context;
                // Members nested in a non-library named value type are judged by the NamedValue
                // section rules instead of their real section.
                if (ctx.InsideTypeKind == TypeDataKind.NamedValue && !ctx.InsideLibraryType) {
                    section = Section.NamedValue;
                }

                if (TypeDataUtilities.IsFBT(td))
                {
                    if (!IsFbtValid(section, member, td)) {
                        return SetTypeError(member, "MsgTypeNotAllowed");
                    }
                }
                else
                {
                    // An overlay whose target line refuses it is reported as a disallowed AT
                    // construct without invalidating the type data.
                    if(!IsOverlayAllowed(member))
                    {
                        CompilerMessage typeError = CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed", "AT construct");
                        return SetTypeError(member, typeError, false);
                    }

                    // Check against capabilities of MDD for target blocks
                    if (!decl.IsLibraryBlockOrIDB && MDD != null)
                    {
                        string errorMessageId = null;
                        bool typeInvalid = true;

                        if (!MDD.IsSupported(operandType, Declaration.Features.CheckSystemOperandTypes, !member.IsUserVisible))
                        {
                            errorMessageId = "MsgTypeUnknown";
                        }
                        else if (!IsSystemDataTypeAllowed(td, member))
                        {
                            errorMessageId = "MsgTypeNotAllowed";
                            // A disallowed system data type is recorded without invalidating the
                            // type data. The other two outcomes do invalidate it when a type is
                            // being set.
                            typeInvalid = false;
                        }
                        else
                        {
                            errorMessageId = CheckIsValid(td, section, member);
                        }

                        if (errorMessageId != null)
                        {
                            // Arrays report their element name and other types their display name.
                            CompilerMessage typeError = CompilerErrorFactory.CreateTypeError(errorMessageId, td.IsArray ? td.ElementName : td.DisplayName);
                            return SetTypeError(member, typeError, typeInvalid);
                        }
                    }
                }
            }

            BlockTypeFamily blockTypeFamily = decl.BlockTypeFamily;
            // This flag and the next one feed the AT construct rule and the string length rule
            // below. They use the section, which may have been remapped to NamedValue above.
            bool isFcInputOutputInOut = blockTypeFamily == BlockTypeFamily.Fc
                && (section == Section.VarIn || section == Section.VarOut || section == Section.VarInOut);

            bool isFbInOut = blockTypeFamily == BlockTypeFamily.Fb && section == Section.VarInOut;

            // Check the validity of a At construct
            IMember overlaidMember = member.OverlayOfMember;
            // A member that overlays another, an AT construct, must have a type pair that
            // CheckTypesForAtConstruct accepts.
            if (overlaidMember != null) {
                if (!CheckTypesForAtConstruct(member, overlaidMember, isFbInOut, isFcInputOutputInOut, decl.IsPlusPLC))
                {
                    CompilerMessage typeError = CompilerErrorFactory.CreateTypeError("MsgAtInvalidParameterPassing", overlaidMember.TypeData, member.TypeDataPrivate);
                    return SetTypeError(member, typeError);
                }
                else
                if ((m_Mode == Mode.SingleLine) && decl.HasOffsets)
                {
                    CompilerMessage typeError = BlockInterfaceBuilder.CheckOverlayMember(member.GetLine());
                    if (typeError != null)
                        return SetTypeError(member, typeError);
                }
            }

            // Plain structs: outside SettingType, a struct with children passes here because the
            // children are checked separately, and an empty struct fails with either the
            // struct-limit or the container-empty message.
            if (TypeDataUtilities.IsPlainStruct(td))
            {
                if (m_Mode != Mode.SettingType)
                {
                    if (member.ChildrenCount != 0)
                        return null;

                    // Special handling for empty struct with too many structs
                    if (td.RId.StructIndex == 255)
                    {
                        CompilerMessage errorEmptyStruct = CompilerErrorFactory.CreateTypeError("MsgNoOfStructsExceedsLimit", member.Name);
                        return SetTypeError(member, errorEmptyStruct);
                    }
                    return SetTypeError(member, "MsgTypeContainerEmpty");
                }

                // While a type is being set, the empty-struct error is written directly, after the
                // old error is cleared, and bypasses SetTypeError, so the type data is not
                // invalidated. This happens whether or not the struct has children.
                if (!createSysLib)
                {
                    decl.SetError(member.MemberID, MemberProperty.TypeData, null);
                    CompilerMessage errorEmptyStruct = CompilerErrorFactory.CreateEmptyStructError(true);
                    decl.SetError(member.MemberID, MemberProperty.TypeData, errorEmptyStruct);
                    return errorEmptyStruct;
                }

                return null;
            }

            if (td.IsAnyString)
            {
                // Scalar strings among the first-level members must keep the standard maximum
                // length in pass-by-reference sections. For example, a WString InOut in an FB must
                // have a maximum of 16382, and any other string 254. An FC return needs 1022 for
                // WString and 254 otherwise. Any other length gives MsgTypeDynamicReference.
                if (!td.IsArray && member.IsFirstLevelMemberFB)
                {
                    if (isFbInOut || isFcInputOutputInOut)
                    {
                        int expectedMaximumLength = td.IsType(TypeClass.WString) ? 16382 : 254;
                        if (td.MaxStringLength != expectedMaximumLength)
                        {
                            return SetTypeError(member, "MsgTypeDynamicReference");
                        }
                    }

                    // For the return value of an FC the maximum length is checked separately
                    bool isFcReturn = blockTypeFamily == BlockTypeFamily.Fc && section == Section.Return;
                    if (isFcReturn)
                    {
                        int expectedMaximumLength = td.IsType(TypeClass.WString) ? 1022 : 254;
                        if (td.MaxStringLength != expectedMaximumLength)
                        {
                            return SetTypeError(member, "MsgTypeDynamicReference");
                        }
                    }
                }

                // A bracket in the display name marks an explicit length, and NamedVarIn strings
                // may not have one.
                if (section == Section.NamedVarIn && td.DisplayName.Contains('['))
                {
                    return SetTypeError(member, "MsgTypeNotAllowed");
                }

                // Odd-length string arrays are rejected only when a capability cache exists and
                // the block's feature set asks for this compile error.
                if (td.IsOddStringArray && MDD != null)
                {
                    if (decl.Features.CompileErrorForOddArrayOfString)
                    {
                        return SetTypeError(member, "MsgArrayOfStringOddLengthV11");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An FBT is allowed as a first-level member only. It may appear in VarIn, VarOut or
        /// VarInOut, in Static when the FBT can be a multi-instance, or in VarTemp or Return when
        /// it is a reference.
        /// </summary>
        private bool IsFbtValid(Section section, IMemberPrivate member, ITypeDataPrivate td)
        {
            if (!member.IsFirstLevelMember)
            {
                return false;
            }

            if (section == Section.VarIn || section == Section.VarOut || section == Section.VarInOut)
            {
                return true;
            }

            if (IsFBTMultiinstanceCapable(section, member))
            {
                return true;
            }

            if (td.IsReference)
            {
                if (section == Section.VarTemp || section == Section.Return)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an error message, not a bool, and the caller records it. Reading the first
        /// condition with A for symbolic-access-only, N for non-persistent support, P for
        /// persistent support and U for a UDT: references are allowed when (A and N) or (P and (A
        /// or U)). For example, a non-symbolic UDT on a target with persistent support passes.
        /// </summary>
        private CompilerMessage IsReferenceAllowed(ITypeDataPrivate td, Section section, bool isFirstLevelMember)
        {
            if ((!Declaration.SymbolicAccessOnly || !Declaration.Features.SupportsNonPersistentReferenceTypes)
                && ((!Declaration.SymbolicAccessOnly && Declaration.BlockTypeFamily != BlockTypeFamily.Udt) || !Declaration.Features.SupportsPersistentReferenceTypes))
            {
                return CompilerErrorFactory.CreateTypeError("MsgTypeRefToNotSupported");
            }
            // With non-persistent reference support, a reference may appear only at the first
            // level.
            if (Declaration.Features.SupportsNonPersistentReferenceTypes)
            {
                if (!isFirstLevelMember)
                {
                    return CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed", td.DisplayName);
                }
            }
            if (!OperandTypeFilter.IsReferenceTypeAllowed(Declaration, section, !isFirstLevelMember))
            {
                return CompilerErrorFactory.CreateTypeError("MsgTypeRefToTAllowedTypesInSection");
            }
            // References to arrays need persistent kind and persistent support, and a reference to
            // multiple types is always rejected.
            switch (td.RefTo)
            {
                case RuntimeId.RefToKind.Type:
                    if (td.IsArray)
                    {
                        if (td.ReferenceKind == ReferenceKind.NonPersistent || !Declaration.Features.SupportsPersistentReferenceTypes)
                        {
                            return CompilerErrorFactory.CreateTypeError("MsgTypeNotAllowed", td.DisplayName);
                        }
                    }
                    break;
                case RuntimeId.RefToKind.Multiple:
                    return CompilerErrorFactory.CreateTypeError("MsgTypeRefToMultiple");
            }
            // The display name is expected to start with "REF_TO ". For "REF_TO Int" the reported
            // name is "Int".
            string referenceType = td.DisplayName.Substring("REF_TO ".Length);
            TypeSystemUtilities.AliasTypeInfo aliasInfo = TypeSystemUtilities.GetAliasType(Declaration.IsClassicPLC, td.ElementName);
            // A type that resolves to a different name through an alias cannot be the target of a
            // reference.
            if (aliasInfo.OriginalName != aliasInfo.ResolutionName)
            {
                return CompilerErrorFactory.CreateTypeError("MsgTypeRefToTypeNotAllowed", referenceType);
            }
            if (!OperandTypeFilter.IsTypeAllowedForReference(Declaration, td.OperandType, td))
            {
                return CompilerErrorFactory.CreateTypeError("MsgTypeRefToTypeNotAllowed", referenceType);
            }
            return null;
        }

        /// <summary>
        /// Checks whether the At construct (<paramref name="member"/>) may overlay <paramref name="overlaidMember"/>.
        /// When returning true the At-Construct is valid.
        /// </summary>
        private static bool CheckTypesForAtConstruct(IMemberPrivate member, IMember overlaidMember,
            bool isFbInOut,
            bool isFcInputOutputInOut,
            bool isPlusPLC)
        {
            ITypeDataPrivate atConstructTypeData = member.TypeDataPrivate;
            ITypeData overlaidTypeData = overlaidMember.TypeData;

            switch (overlaidTypeData.OperandType)
            {
                case TypeClass.Timer:
                case TypeClass.Counter:
                    return false;
                case TypeClass.Pointer:
                case TypeClass.BlockFc:
                    return false;
                // DB parameters can be overlaid only from outside VarTemp and never with a
                // Pointer.
                case TypeClass.DbAny:
                case TypeClass.DbWww:
                case TypeClass.DbDyn:
                    if (member.Section == Section.VarTemp)
                    {
                        return false;
                    }
                    if (atConstructTypeData.OperandType == TypeClass.Pointer)
                    {
                        return false;
                    }
                    break;
                // Any and Variant parameters cannot be overlaid in FB InOut. On non-plus PLCs they
                // also cannot be overlaid in FC In, Out or InOut. Elsewhere the overlay must be an
                // array, a string or a non-elementary type.
                case TypeClass.Any:
                case TypeClass.Variant:
                    if (isPlusPLC && isFbInOut)
                    {
                        return false;
                    }

                    if (!isPlusPLC && (isFbInOut || isFcInputOutputInOut))
                    {
                        return false;
                    }
                    if (TypeDataUtilities.IsElementary(atConstructTypeData) && !atConstructTypeData.IsArray && !atConstructTypeData.IsAnyString)
                    {
                        return false;
                    }
                    break;
            }

            switch (atConstructTypeData.OperandType)
            {
                case TypeClass.Timer:
                    return false;
                // An AT of type Any or Variant inside an FC may overlay only VarTemp members. The
                // overlaid type must be non-scalar, and a structured one only when it sits in
                // VarIn or VarTemp.
                case TypeClass.Any:
                case TypeClass.Variant:
                    if (member.Declaration.BlockTypeFamily == BlockTypeFamily.Fc && overlaidMember.Section != Section.VarTemp)
                    {
                        return false;
                    }
                    if ((!TypeDataUtilities.IsElementary(overlaidTypeData) || overlaidTypeData.IsArray || overlaidTypeData.IsAnyString)
                        && (!Utilities.IsStructured(overlaidTypeData)
                            || overlaidMember.Section == Section.VarIn
                            || overlaidMember.Section == Section.VarTemp))
                    {
                        return true;
                    }
                    return false;
                case TypeClass.Counter:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the message id of the first rule broken, or null when the operand type may stand
        /// in this section. Nested members and array elements share the nested-level rules. The one
        /// exception is an array of multi-instances at the first level where both the block and the
        /// target allow it.
        /// </summary>
        private string CheckIsValid(ITypeDataPrivate typeData, Section section, IMemberPrivate member)
        {
            TypeClass operandType = typeData.OperandType;
            bool isNestedLevel = !member.IsFirstLevelMember;
            bool isArray = typeData.IsArray;
            bool isArrayOfMultiInstance = isArray && !isNestedLevel
                                               && IsArrayOfMultiInstanceAllowed(typeData, section)
                                               && Declaration.Features.SupportsArrayOfMultiInstance;

            if ((isNestedLevel || isArray) &&
                !isArrayOfMultiInstance &&
                OperandTypeFilter.IsInvalidInNestedLevel(operandType))
            {
                return "MsgTypeNotAllowed";
            }

            // NamedVarIn takes neither arrays nor types that reference named value types.
            if (section == Section.NamedVarIn)
            {
                // #995486 
                if (isArray || typeData.ReferencesNamedValueType)
                {
                    return "MsgTypeNotAllowed";
                }
            }

            if (OperandTypeFilter.IsInvalid(operandType, section,
                Declaration,
                isNestedLevel || isArray,
                typeData.IsReference))
            {
                return "MsgTypeNotAllowed";
            }
            return null;
        }

        /// <summary>
        /// internally called after getting the type or updating the version.
        /// </summary>
        internal CompilerMessage CheckAgainstExtensions(IMemberPrivate member, ITypeDataPrivate td)
        {
            if (BlockInterfaceContext.IsCreateSysLibActive) return null;
            if (!HasExternalValidators) return null;
            var supportedType = new SupportedType(td);

            foreach (IValidationExtension extVal in ExternalValidators)
            {
                ClientInfo allowed = extVal.ValidateType(member, supportedType);
                if (allowed.Status == ExtensionReturnCode.Error)
                {
                    return SetTypeError(member, new CompilerMessage(allowed));
                }
            }

            return null;
        }

        /// <summary>
        /// An overlay member ID of 0 means the line overlays nothing, so it is allowed.
        /// </summary>
        private static bool IsOverlayAllowed(IMemberPrivate member)
        {
            IXmlPartLine line = member.GetLine();
            uint overlayMember = line.OverlayMemberID;
            return (overlayMember==0) || (line.IsOverlayAllowed(overlayMember));
        }

        /// <summary>
        /// Checks types that come from another declaration: whether the dependency still exists,
        /// device support, multi-instance rules, recursion, empty containers, unit access, compile
        /// state and version currency of the dependency, and, for library types, library version
        /// and instruction profile. Non-external types pass at once.
        /// </summary>
        private CompilerMessage ExternalTypeChecks(
            IMemberPrivate member,
            ITypeDataPrivate td)
        {
            if (!td.IsExternalType) return null;

            IDeclaration externalDecl = td.GetExternalDeclaration();

            // Without a resolvable declaration, a library reference is first checked for a version
            // conflict. If there is none, or the type is not from a library, the dependency is
            // reported as missing, with double quotes removed from its name.
            if (externalDecl == null)
            {
                if (td.LibBlockRef != null)
                {
                    // if no Declaration, check for library version conflict
                    IXmlPartLine line = member.GetLine();
                    IExternalTypeManager externalTypeManager = Declaration.RootPart.GetExternalTypeManager(td.IsReference);
                    IExternalType externalType = externalTypeManager.GetExternalTypeRef(line);
                    if (HasLibraryVersionConflict(externalType))
                    {
                        return externalTypeManager.SetLibraryVersionConflictError(externalType);
                    }
                }
                CompilerMessage typeErrorForMissingDependency = CompilerErrorFactory.CreateTypeError(
                    "MsgTypeDependencyNoLongerExists", td.ElementName.RemoveDoubleQuotes());
                return SetTypeError(member, typeErrorForMissingDependency);
            }

            // Device support of the referenced block type and number is checked only for
            // non-library blocks with a capability cache, in an offline scope, with context
            // validation enabled.
            if (!Declaration.IsLibraryBlockOrIDB && MDD != null)
            {
                if (Declaration.IsScopeOffline
                    && !GlobalContext.DisableBlockInterfaceContextValidation)
                {
                    IIECPLObject obj = externalDecl.BlockLogicObject;
                    if (!MDD.IsSupported(obj.Blocktype, obj.Number))
                    {
                        return SetTypeError(member, "MsgTypeUnknown");
                    }
                }
            }

            if (!td.IsReference)
            {
                if (td.IsMultiInstance)
                {
                    CompilerMessage error = CheckMultiOrParameterInstanceIsAllowed(member, td);
                    if(error != null)
                    {
                        return error;
                    }
                }
                else
                {
                    // A non-multi-instance IEC timer is still checked for multi-instance
                    // capability when the declaring block is a code block.
                    if (td.OperandType == TypeClass.IecTimer &&
                        Declaration.BlockLogicObject is ICodeBlock blockLogicCodeBlock)
                    {
                        IIECPLObject externalBlockLogic = td.GetExternalBlockLogic();

                        IInstanceCapability capability = externalBlockLogic.GetService<IInstanceCapability>();
                        bool isMultiInstanceCapable = capability.IsMultiInstanceCapable(blockLogicCodeBlock);
                        if (isMultiInstanceCapable == false)
                        {
                            return SetTypeError(member, "MsgTypeNotAllowed");      // STP677242
                        }
                    }
                }
            }

            if (td.LibBlockRef == null)      // Not a library block
            {
                // Recursion check: a UDT may not contain itself, and an FB may not contain an FB
                // that depends on it. A match comes from identity or from the dependency's
                // consistency info.
                if (m_Declaration.BlockTypeFamily == BlockTypeFamily.Udt ||
                    (m_Declaration.BlockTypeFamily == BlockTypeFamily.Fb &&
                     externalDecl.BlockTypeFamily == BlockTypeFamily.Fb))
                {
                    bool typeMatch = m_Declaration == externalDecl;
                    if (!typeMatch)
                    {
                        IConsistencyInfo consistencyInfo = externalDecl.GetService<IConsistencyInfo>();
                        typeMatch = consistencyInfo.CheckDependsOn(m_Declaration.CoreObject, m_Declaration.BlockTypeFamily == BlockTypeFamily.Fb);
                    }
                    // When the dependency needs recompiling, its TypeData errors may be stale. A
                    // MsgTypeRecursion among them, refreshed through Update when the list is
                    // empty, also counts as recursion.
                    if (!typeMatch && ((IDeclarationBuilder)externalDecl).Has(InterfaceState.NeedsRecompile))
                    {
                        // Compile() may be called before the type errors have been updated.
                        // Need to search complete externalDecl error list
                        ICompileMessageCollection errors = externalDecl.GetErrors(MemberProperty.TypeData);
                        if (errors.Count == 0) errors = externalDecl.Update(MemberProperty.TypeData, false);
                        foreach (ICompileMessage error in errors)
                        {
                            if (error.FeedbackMessageId == "MsgTypeRecursion")
                            {
                                typeMatch = true;
                                break;
                            }
                        }
                    }
                    if (typeMatch)
                    {
                        return SetTypeError(member, "MsgTypeRecursion");
                    }
                }

                // Blocks without implicit register passing require the instance type to have
                // content and to pass unit access. This is skipped while the system library is
                // being created.
                if (!BlockSupportsImplicitRegisterPassing(Declaration.BlockLogicObject as ICodeBlock) && !BlockInterfaceContext.IsCreateSysLibActive)
                {
                    bool isEmpty;
                    // While a type is being set, or for references, emptiness comes from the
                    // dependency's call parameters. Otherwise it comes from the member's expanded
                    // children.
                    if (m_Mode == Mode.SettingType || td.IsReference)
                    {
                        isEmpty = !Utilities.HasCallParameters(externalDecl, true);
                    }
                    else
                    {
                        isEmpty = member.FirstOrDefault() == null;
                        if (isEmpty)
                        {
                            // An empty child list may only mean the expansion is out of date. In
                            // modes with the UpdateDependencies bit, or with a view context and no
                            // children part, the line is revalidated when it has no children part,
                            // no external type reference, or an offset-relevant timestamp
                            // different from the dependency's. Emptiness is then tested again.
                            if ((m_Mode & Mode.UpdateDependencies) == Mode.UpdateDependencies ||
                                (Declaration.StorageManager.ViewContext != null && member.GetLine().ChildrenPart == null))
                            {
                                IXmlPartLine line = member.GetLine();
                                bool isOutOfDate = line.ChildrenPart == null;
                                if (!isOutOfDate)
                                {
                                    var extType = line.ContainingPart.ExternalTypeInstanceManager
                                        .GetExternalTypeRef(line);
                                    isOutOfDate = extType == null ||
                                                  extType.OffsetRelevantModified !=
                                                  externalDecl.BlockTimestamps.OffsetRelevantModified;
                                }

                                if (isOutOfDate)
                                {
                                    line.RevalidateType(true, true);
                                    isEmpty = member.FirstOrDefault() == null;
                                }
                            }
                        }
                    }

                    if (isEmpty)
                    {
                        return SetTypeError(member, "MsgTypeContainerEmpty");
                    }

                    if (m_UnitAccessChecker == null)
                    {
                        m_UnitAccessChecker = new UnitAccessChecker(m_Declaration);
                    }
                    
                    var unitAccessError = m_UnitAccessChecker.CheckUnitAccess(externalDecl.CoreObject, member.Section);
                    if (unitAccessError != null)
                    {
                        return SetTypeError(member, unitAccessError);
                    }
                }

                // Errors of the dependency itself take precedence. Only when it has none are
                // offsets, version and compile state examined.
                CompilerMessage externalError = Utilities.CheckExternalErrors(externalDecl);
                if (externalError == null)
                {
                    // In Validate and Rebuild modes, the modes without the SingleLine bit, a
                    // dependency without offsets gives the offsets-missing error. In SingleLine
                    // and SettingType modes the version and compile checks run instead.
                    if ((m_Mode & Mode.SingleLine) == 0 && !externalDecl.HasOffsets)
                    {
                        externalError = CompilerErrorFactory.CreateOffsetsMissingError(externalDecl);
                    }
                    else
                    {
                        if (!td.IsReference && IsVersionOfExternalTypeOutOfDate(externalDecl))
                        {
                            CompilerMessage error = CompilerErrorFactory.CreateTypeError("MsgTypeDependencyOutOfDate", member.TypeDataPrivate.DisplayName.Trim('"'));
                            return SetTypeError(member, error);
                        }
                        // A dependency that needs recompiling and whose block logic is not in the
                        // compiled state is reported as not compiled, unless it is know-how
                        // protected.
                        if (((IDeclarationBuilder)externalDecl).Has(InterfaceState.NeedsRecompile) &&
                            // Either source code or block logic changed
                            externalDecl.BlockLogicObject.CurrentChangeState != ChangeState.Compiled &&
                            !externalDecl.IsKnowHowProtected)
                        {
                            CompilerMessage error = CompilerErrorFactory.CreateNotCompiledError(externalDecl);
                            return SetTypeError(member, error);
                        }
                    }
                }

                if (externalError != null)
                {
                    return SetTypeError(member, externalError);
                }

                // In SingleLine mode with a view context, an existing out-of-date error is
                // returned as it stands. It is neither cleared nor written again.
                if (m_Mode == Mode.SingleLine && Declaration.StorageManager.ViewContext != null)
                {
                    ICompileMessage error = Declaration.GetError(member.MemberID, MemberProperty.TypeData);
                    if (error?.FeedbackMessageId == "MsgTypeDependencyOutOfDate") return (CompilerMessage)error;
                }

                if (td.IsArray)
                {
                    if (!td.CheckTypeNameLength())
                    {
                        return SetTypeError(member, td.TypeError);
                    }
                }

                if (Utilities.CheckHasValueErrors(externalDecl))
                {
                    CompilerMessage error = CompilerErrorFactory.CreateNotCompiledError(externalDecl);
                    return SetTypeError(member, error);
                }
            }
            else
            {
                if (m_Mode != Mode.SettingType) // don't do it when setting the type from UI. missing libs, extensions can create inconsistency there
                {
                    IXmlPartLine line = member.GetLine();
                    IExternalTypeInstanceManager externalTypeManager = line.ContainingPart.ExternalTypeInstanceManager;
                    IExternalType externalType = externalTypeManager.GetExternalTypeRef(line);

                    if (externalType != null)
                    {
                        CompilerMessage libVersionError = externalTypeManager.CheckLibVersion(externalType, false);
                        if (libVersionError != null)
                        {
                            return libVersionError;
                        }
                    }
                }

                PLCLibraryTypeResolver pLCLibraryTypeResolver = Declaration.StorageManager.GetLibraryTypeResolver();
                if (td.Kind != TypeDataKind.NamedValue && !pLCLibraryTypeResolver.IsInstructionAvailable(td.ElementName))
                {
                    return SetTypeError(member, "MsgTypeFilteredByInstructionProfile");
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the FBT can be a multi-instance. Otherwise the declaring block must be
        /// a code block, must satisfy the implicit-register-passing rules, must allow instance data
        /// in this section, and must be usable in a program. An instance type that cannot be a
        /// multi-instance is rejected in Static, and elsewhere only when it also cannot be a
        /// parameter instance.
        /// </summary>
        private CompilerMessage CheckMultiOrParameterInstanceIsAllowed(
                                                               IMemberPrivate member, ITypeDataPrivate typeDataPrivate)
        {
            CompilerMessage typeError = null;
            if (Utilities.IsFBTMultiinstanceCapable(typeDataPrivate))
            {
                return null;
            }
            ICodeBlock currentCodeBlock = Declaration.BlockLogicObject as ICodeBlock;
            if (currentCodeBlock == null)
            {
                return SetTypeError(member, "MsgTypeNotAllowed");
            }
            if (currentCodeBlock != null)
            {
                typeError = CheckWhetherCurrentBlockSupportsImplicitRegisterPassing(currentCodeBlock,
                    member, typeDataPrivate);
                if (typeError != null)
                {
                    return typeError;
                }
                if (typeDataPrivate.Kind == TypeDataKind.ExternalInstanceData && !OperandTypeFilter.IsMultiInstanceOrParameterInstanceAllowed(
                    Declaration, member.Section))
                {
                    return SetTypeError(member, "MsgTypeNotSupportedAsMultiinstance");
                }
                IBlock externalBlockLogic = typeDataPrivate.GetExternalBlockLogic() as IBlock;

                if (externalBlockLogic != null)
                {
                    IInstanceCapability capability = externalBlockLogic.GetService<IInstanceCapability>();
                    bool isMultiInstanceCapable = capability.IsMultiInstanceCapable(currentCodeBlock);
                    if (isMultiInstanceCapable == false)
                    {
                        if(member.Section == Section.Static)
                        {
                            return SetTypeError(member, "MsgTypeNotSupportedAsMultiinstance");
                        }
                        if (!capability.IsParameterInstanceCapable(currentCodeBlock, member.Section))
                        {
                            return SetTypeError(member, "MsgTypeNotSupportedAsParameterInstance");
                        }
                    }
                    if (!BlockInterfaceContext.IsCreateSysLibActive && 
                        !externalBlockLogic.ObjectState.CanUseInProgram)
                    {
                        return SetTypeError(member, "MsgTypeNotAllowed");
                    }
                }
            }
            return typeError;
        }



            /// <summary>
            /// Applies only to code blocks with the implicit-register-passing attribute. The
            /// instance type must then not be a library type, must not have symbolic access only,
            /// must have no call parameters, and must not be a DB holding library multi-instance
            /// FBs. Each failure records its own message.
            /// </summary>
            private CompilerMessage CheckWhetherCurrentBlockSupportsImplicitRegisterPassing(ICodeBlock codeBlock,
                IMemberPrivate member, ITypeDataPrivate typeDataPrivate)
        {
            CompilerMessage typeError = null;
            IDeclaration externalDecl = typeDataPrivate.GetExternalDeclaration();
            if (BlockSupportsImplicitRegisterPassing(codeBlock))
            {
                if (typeDataPrivate.IsLibraryType)
                {
                    return SetTypeError(member, "MsgNoLibBlock");
                }
                if (typeDataPrivate.IsSymbolicAccessBlock)
                {
                    return SetTypeError(member, "MsgMultiInstanceIsOptimized");
                }
                if (Utilities.HasCallParameters(externalDecl, false))
                {
                    return SetTypeError(member, "MsgNoParameters");
                }
                if (ContainsLibraryBlockMembers(externalDecl))
                {
                    return SetTypeError(member, "MsgMultiInstanceWithLibBlock");
                }
            }
            return typeError;
        }

        /// <summary>
        /// Check if the block supports implicit register passing
        /// </summary>
        /// <param name="codeBlock"></param>
        /// <returns></returns>
        private bool BlockSupportsImplicitRegisterPassing(ICodeBlock codeBlock)
        {
            // A missing or non-code block is treated as not supporting implicit register passing.
            if (codeBlock == null)
            {
                return false;
            }
            return codeBlock.GetBlockAttribute(BlockAttribute.SupportsImplicitRegisterPassing);
        }

        /// <summary>
        /// Checks the library data of the external type against the current PLC and target.
        /// </summary>
        private bool HasLibraryVersionConflict(IExternalType externalType)
        {
            IXmlPartRoot subPart = externalType.SubPart;
            if (subPart == null) return false;

            IInterfaceLibraryData libData = subPart.PartCoreObject.GetAttributeSet<IInterfaceLibraryData>();
            if (ModelHelper.CheckElementVersion(libData, Declaration.PLC) != PlcLibrary.DOLExternal.ValidationResult.OK) return true;

            return !Declaration.StorageManager.GetLibraryTypeResolver().IsLibraryVersionValidOnCurrentTarget(
                    new PlcLibElementVersionId(libData.VersionId));
        }

        /// <summary>
        /// only valid if decl has no errors: basically, no call is possible when there are errors in FB/FC
        /// </summary>
        private bool IsVersionOfExternalTypeOutOfDate(IDeclaration externalDecl)
        {
            // While a type is being set, a dependency that this block has never referenced cannot
            // be out of date.
            if (m_Mode == Mode.SettingType)
            {// block can not reference an older version of a type that has never been referenced
                IExternalType externalType = Declaration.StorageManager.ExternalTypeInstanceManager.GetExternalTypeRef(externalDecl.CoreObject, null);
                if (externalType == null) return false;
            }
            DateTime timestamp = externalDecl.RootPart.VersionData.InterfaceModified;
            // A default timestamp means no interface version was recorded, which counts as
            // current.
            if (timestamp.IsDefault()) return false;

            // The interface time stored with the dependency's root part is compared with its block
            // interface timestamp. Only a mismatch at the precision used online counts as out of
            // date.
            if (InternalUtilities.CompareTimeStampsWithOnlinePrecision(
                timestamp, externalDecl.BlockTimestamps.InterfaceModified, Declaration.IsPlusPLC))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only for types referencing named value types and never while a type is being set.
        /// Errors are written directly, without invalidating the type data.
        /// </summary>
        private CompilerMessage NamedValueTypeChecks(
            IMemberPrivate member,
            ITypeDataPrivate td)
        {
            if (m_Mode == Mode.SettingType) return null;

            if (!td.ReferencesNamedValueType) return null;

            CompilerMessage error = NamedValueTypeValidator.ValidateMember(member.MemberID, member.Section);
            if (error != null)
            {
                Declaration.SetError(member.MemberID, MemberProperty.TypeData, error);
            }
            return error;
        }

        /// <summary>
        /// Only DBs are inspected. They contain library multi-instances when any of their external
        /// types is a multi-instance FB with a library reference.
        /// </summary>
        private static bool ContainsLibraryBlockMembers(IDeclaration externalDecl)
        {
            if (externalDecl.BlockType == BlockClass.DB)
            {
                IExternalTypeInstanceManager manager = externalDecl.RootPart.ExternalTypeInstanceManager;
                if (!manager.HasMultiFBs) return false;

                foreach (IExternalType extType in manager.ExternalTypes)
                {
                    if (extType.LibRef != null && extType.IsMultiFB) return true;
                }
            }
            return false;
        }
        #endregion

         /// <summary>
         /// Checks an array type. Arrays of multi-instances must be allowed by the target and the
         /// context. Other arrays must have an element type valid at nested level and must not be a
         /// return value or a NamedVarIn. Dynamic dimensions have their own rules. Static
         /// dimensions must then pass the bound checks, the total bit size and the unit access of
         /// named-value bounds. Each error is recorded before it is returned.
         /// </summary>
         private CompilerMessage CheckArray(IMemberPrivate member, Section section, ITypeDataPrivate td)
         {
            if (td.IsMultiInstance)
            {
                if (!Declaration.Features.SupportsArrayOfMultiInstance)
                {
                    return SetTypeError(member, "MsgTypeArrayOfMultiInstanceNotAllowedOnTarget");
                }
                if (!member.IsFirstLevelMember || !IsArrayOfMultiInstanceAllowed(td, section, member))
                {
                    return SetTypeError(member, "MsgTypeArrayOfMultiInstanceNotAllowed");
                }
            }
            else
            {
                if (OperandTypeFilter.IsInvalidInNestedLevel(td.OperandType))
                {
                    return SetTypeError(member, "MsgTypeNotAllowedAsArray");
                }
                // Return values of first-level members and NamedVarIn members cannot be arrays.
                // Dynamic dimensions get the more specific message.
                if ((section == Section.Return && member.IsFirstLevelMemberFB)
                    || section == Section.NamedVarIn)    // #1020485
                {
                    string typeError = TypeDataUtilities.ContainsDynamicDimensions(td.ArrayDimensions)
                        ? "MsgTypeDynamicDimensionNotAllowed"
                        : "MsgTypeNotAllowed";
                    return SetTypeError(member, typeError);
                }
            }

            if (td.ReferencesNamedValueType && (Declaration.BlockTypeFamily == BlockTypeFamily.Fbt))
            {
                return SetTypeError(member, "MsgTypeNotAllowed");
            }

            IDimension[] dimensions = td.ArrayDimensions;

            // #1059135 
            if (dimensions.Length > 6)
            {
                IMDDCache mdd = Declaration.GetMDD();
                if (mdd != null && dimensions.Length > mdd.MaxArrayDimensions)
                {
                    return SetTypeError(member, CompilerErrorFactory.CreateTypeError(
                        "MsgTypeTooManyArrayDimensions", mdd.MaxArrayDimensions, false));
                }
            }

            // Dynamic dimensions need target support, a first-level member in an allowed section,
            // and every dimension dynamic. For example, a dynamic first dimension with a fixed
            // 0..3 second dimension gives MsgTypeMixedDimensions. When these pass, the static size
            // checks are skipped.
            if (TypeDataUtilities.ContainsDynamicDimensions(dimensions))
            {
                if (!Declaration.Features.SupportsDynamicArrayDimensions)
                {
                    return SetTypeError(member, "MsgTypeDynamicDimensionNotAllowedOnTarget");
                }
                if (!member.IsFirstLevelMember || !IsDynamicArrayDimensionAllowedInThisSection(section))
                {
                    return SetTypeError(member, "MsgTypeDynamicDimensionNotAllowed");
                }
                if (dimensions.Any(dim => dim.IsDynamic == false))
                {
                    return SetTypeError(member, "MsgTypeMixedDimensions");
                }

                return null;
            }

            bool isInvalidSize;
            ParameterArea remanence = member.Remanence;
            // The first non-null result of the three checks wins. The out value isInvalidSize
            // comes from the bound check.
            CompilerMessage error = td.AreAllDimensionsValid(dimensions, out isInvalidSize) ??
                                    IsOverallBitSizeValid(td, remanence) ??
                                    CheckForNVTUnitAccessibilityErrorForArrayDims(section, dimensions, member);
            // A size error outside NamedVarIn marks the type data invalid with Minor category
            // directly, whatever the mode. This test uses the member's real section, not the
            // possibly remapped one passed in.
            if (isInvalidSize && member.Section != Section.NamedVarIn)
            {
                // Only set the error here, if you want the error to show up in the project tree
                Declaration.SetError(member.MemberID, MemberProperty.TypeData, error);
                td.SetToInvalid(error, TypeErrorCategory.Minor);
                return error;
            }
            // When every check passed, error is null and SetTypeError returns null without writing
            // anything.
            return SetTypeError(member, error);
        }


        /// <summary>
        /// Checks each dimension in order, lower bound before upper bound, and returns the first
        /// unit access error found for a bound given by a named value constant. Bounds that are not
        /// constant boundaries are skipped.
        /// </summary>
        private CompilerMessage CheckForNVTUnitAccessibilityErrorForArrayDims(Section section, IDimension[] dims, IMember member)
        {
            // called only for arrays.
            if (dims.Length == 0)
                return null;

            var namedValueTypeValidator = ExternalTypeDataValidationFactory.Instance.GetNamedValueTypeValidator(Declaration);

            foreach (Dimension dim in dims)
            {
                IStructuralConstant dimBoundaryOne = null;
                IStructuralConstant dimBoundaryTwo = null;
                if (dim.Lower is ConstantBoundary)
                {
                    dimBoundaryOne = ((ConstantBoundary)dim?.Lower)?.BaseConstant;
                }
                if (dim.Upper is ConstantBoundary)
                {
                    dimBoundaryTwo = ((ConstantBoundary)dim?.Upper)?.BaseConstant;
                }

                CompilerMessage typeError = (CheckForNamedValueTypeUnitAccessibilityError(section, dimBoundaryOne, namedValueTypeValidator, member)
                    ?? CheckForNamedValueTypeUnitAccessibilityError(section, dimBoundaryTwo, namedValueTypeValidator, member));
                if (typeError != null)
                {
                    return typeError;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a missing or non-named-value constant, and when the member already
        /// holds a dimension error that must be kept. Otherwise it resolves the constant's named
        /// value type through the ident manager and asks the validator about unit access in this
        /// section. A result with the same message id as the current error gives null, so the
        /// existing error stays.
        /// </summary>
        private CompilerMessage CheckForNamedValueTypeUnitAccessibilityError(Section section, IStructuralConstant constant, IExternalTypeDataValidator validator, IMember member)
        {
            if (constant == null || (constant != null && constant.ConstantKind != ConstantKind.NamedValue))
            {
                return null;
            }

            // Don't check for unit accessibility error, but wait for compile error
            var currentError = Declaration.GetError(member.MemberID, MemberProperty.TypeDataError);
            if (currentError != null && KeepCurrentFeedbackMessage(currentError))
                return null;

            // The ident manager is registered only for the duration of the lookup and released
            // when the using block ends.
            using (IIdentManagerWrapper wrapper = Declaration.RegisterIdentManager())
            {
                IIdent ident = constant.GetIdent(true);
                int namedValueTypeRefId = ((INamedValueIdent)ident).NamedValueTypeRefId;
                INamedValueTypeIdent namedValueTypeIdent = wrapper.Get(namedValueTypeRefId, false) as INamedValueTypeIdent;
                // When the ident does not resolve to a named value type, null is passed to the
                // validator.
                INamedValueType namedValueType = namedValueTypeIdent?.GetNamedValueType();

                var unitAccessError = validator.ValidateNamedValueTypeUnitAccessibility(namedValueType, section);
                if (currentError?.FeedbackMessageId != unitAccessError?.FeedbackMessageId) // skip 960535
                    return unitAccessError;
            }

            return null;
        }

        /// <summary>
        /// Check if the currentError is a relevant error, that should not be overwritten by the unit access check
        /// Fix for 960535
        /// </summary>
        /// <param name="currentError"></param>
        /// <returns></returns>
        private bool KeepCurrentFeedbackMessage(ICompileMessage currentError)
        {
            // Returns true only for the listed dimension errors, which the unit access check must
            // not replace. Null and every other message return false.
            if (currentError == null)
                return false;
            switch (currentError.FeedbackMessageId)
            {
                case "MsgTypeDimensionConstInvalidType":
                case "MsgTypeDimensionLowerBoundTooLow":
                case "MsgTypeDimensionConstNotFound":
                case "MsgTypeDimensionInvalid":
                case "MsgTypeDimensionInvalidConstant":
                case "MsgTypeDimensionUpperBoundLower":
                case "MsgTypeDimensionUpperBoundTooHigh":
                case "MsgTypeDynamicDimensionNotAllowed":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The total bit size of the array is compared with the maximum memory band width for the
        /// member's remanence. An overflow while computing the size is reported the same way as an
        /// oversized array.
        /// </summary>
        private static CompilerMessage IsOverallBitSizeValid(ITypeDataPrivate td, ParameterArea remanence)
        {
            var maxMemoryBandWidth = td.GetMaxMemoryBandWidth();
            try
            {
                var maxElementBitSize = td.GetElementSize(remanence);
                var maxBitSize = TypeDataUtilities.CalcArrayBitSize(td, maxElementBitSize);
                if (maxBitSize > maxMemoryBandWidth)
                {
                    return td.GenerateTooManyArrayElementsError(remanence, maxMemoryBandWidth);
                }
                else
                {
                    return null;
                }
            }
            catch (OverflowException)
            {
                return td.GenerateTooManyArrayElementsError(remanence, maxMemoryBandWidth);
            }
        }

        /// <summary>
        /// Dynamic dimensions require symbolic access only. After that they are allowed in FB InOut
        /// and in FC In, Out or InOut, and in no other block family or section.
        /// </summary>
        private bool IsDynamicArrayDimensionAllowedInThisSection(Section section)
        {
            if (!Declaration.SymbolicAccessOnly)
            {
                return false;
            }
            switch (Declaration.BlockTypeFamily)
            {
                case BlockTypeFamily.Fb:
                    return (section == Section.VarInOut);
                case BlockTypeFamily.Fc:
                    return section == Section.VarInOut || section == Section.VarIn || section == Section.VarOut;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Arrays of multi-instances are possible in FBs and, for external FB types, in shared DBs.
        /// Instance data is allowed as a reference or in Static. Otherwise only a static FBT that
        /// can be a multi-instance qualifies, and that test needs the member, so callers passing
        /// null get false for FBTs.
        /// </summary>
        private bool IsArrayOfMultiInstanceAllowed(ITypeDataPrivate td, Section section, IMember member = null)
        {
            if(Declaration.BlockTypeFamily != BlockTypeFamily.Fb && 
                // Array of multi instances is allowed in Global DBs.
                // Last supported versions are check by Features.SupportsArrayOfMultiInstance
                !(Declaration.IsSharedDB && td.Kind == TypeDataKind.ExternalFB))
            {
                return false;
            }
            if (td.Kind == TypeDataKind.ExternalInstanceData)
            {
                return td.RefTo != RuntimeId.RefToKind.None || section == Section.Static;
            }
            if (member != null && IsFBTMultiinstanceCapable(section, member))
            {
                return true;
            }
            return false;
        }

        private bool IsFBTMultiinstanceCapable(Section section, IMember member)
        {
            // Only Static members can be FBT multi-instances, and the type itself must be capable
            // of it.
            return section == Section.Static && Utilities.IsFBTMultiinstanceCapable(member.TypeData);
        }

        /// <summary>
        /// Builds a type error from a message id. MsgTypeNotAllowedAsArray names the element type
        /// and every other message names the full display name.
        /// </summary>
        private CompilerMessage SetTypeError(IMemberPrivate member, string messageId)
        {
            ITypeDataPrivate td = member.TypeDataPrivate;
            string text = (messageId == "MsgTypeNotAllowedAsArray")
                ? td.ElementName
                : td.DisplayName;
            CompilerMessage error = CompilerErrorFactory.CreateTypeError(messageId, text);
            return SetTypeError(member, error);
        }

        /// <summary>
        /// Sets the given CompilerMessage in the declaration and can invalidate the typeData
        /// </summary>
        /// <param name="member"></param>
        /// <param name="error"></param>
        /// <param name="invalidateTypeData">
        /// Only used while setting the type. Some errors must not invalidate the TypeData.
        /// </param>
        private CompilerMessage SetTypeError(IMemberPrivate member, CompilerMessage error, bool invalidateTypeData = true)
        {
            if (error == null)
            {
                return null;
            }

            Declaration.SetError(member.MemberID, MemberProperty.TypeData, error);

            if (invalidateTypeData && m_Mode == Mode.SettingType)
            {
                if (ErrorRequiresTypeInvalidation(error))
                {
                    TypeErrorCategory category = (error.FeedbackMessageId == "MsgNoOfStructsExceedsLimit")
                        ? TypeErrorCategory.Minor
                        : TypeErrorCategory.Major;

                    member.GetLine().InvalidateType(error, category);
                }
            }

            return error;
        }

        /// <summary>
        /// Returns false for errors that must not invalidate the type data.
        /// </summary>
        private static bool ErrorRequiresTypeInvalidation(CompilerMessage error)
        {
            switch (error.FeedbackMessageId)
            {
                case "MsgMissingOffsets":
                case "MsgMustBeCompiled":
                case "MsgTypeNameLength":
                case "MsgUdtMissingOffsets":
                case "MsgUdtMustBeCompiled":
                case "MsgTypeContainerEmpty":
                case "MsgTypeNumberConflict":
                case "MsgAtConstructSizeTooLarge":
                case "MsgTypeDependencyOutOfDate":
                case "MsgAtInvalidParameterPassing":
                case "MsgTypeDependencyNoLongerExists":
                case "MsgAccessInValid":
                case "MsgMissingUnitReference":
                case "MsgAccessNotAllowed":
                    return false;
                default:
                    return true;
            }
        }


        /// <summary>
        /// System data types must be allowed in this block and, when the member has a remanence
        /// other than None, in that remanence. Every type, system or not, must be allowed in the
        /// member's section.
        /// </summary>
        private bool IsSystemDataTypeAllowed(ITypeDataPrivate typeData, IMember member)
        {
            ISystemDataTypeUtilities systemDataTypeUtilities = SystemDataTypeUtilitiesFactory.GetSystemDataTypeUtilities(typeData);
               
            if (TypeDataUtilities.IsSystemDataType(typeData))
            {
                if (!systemDataTypeUtilities.IsTypeAllowedInBlock(Declaration.BlockLogicObject))
                {
                    return false;
                }
                if (member.Remanence != ParameterArea.None && !systemDataTypeUtilities.GetAllowedRemanences().Contains(member.Remanence))
                {
                    return false;
                }
            }
            if (!systemDataTypeUtilities.IsTypeAllowedInSection(typeData, member.Section))
            {
                return false;
            }
            return true;
        }

        public bool HasExternalValidators
        {
            // Reading this loads the extension list on first use.
            get { return ExternalValidators.Length != 0; }
        }

        /// <summary>
        /// TypeChecker's mode of operation. Controls e.g. error output, event firing.
        /// </summary>
        [Flags]
        private enum Mode : byte
        {
            /// <summary>
            /// The idle state. Only in this state may CheckTypes start, and CheckTypes returns to
            /// it when it finishes.
            /// </summary>
            Validate = 0,

            ValidateOnly = 1,

            SingleLine = 1,

            Rebuild = 2,

            UpdateDependencies = 2,

            /// <summary>
            /// The mode used while a type is being set. Only in this mode can SetTypeError
            /// invalidate type data, and several checks are skipped in it.
            /// </summary>
            SettingType = SingleLine | UpdateDependencies
        }
    }
}
