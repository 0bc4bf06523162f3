/*
 * Builds idents for PLC tags, named constants and absolute-address operand accesses, handing the
 * actual construction to sub-factories taken from one shared required-services object. The BL-tag
 * and name entry points first ask the ident repository for an existing ident and reuse it,
 * attaching the cross-reference location; only when none is found do they pick a constant,
 * structured-access or simple-access factory. The address entry point normalizes width and
 * expected type, checks the repository cache, then finds or creates the tag. It then builds a
 * structured access from a block interface member, reuses an alias ident, or derives simple
 * attributes through GetSimpleAttributes.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SimpleAccess;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Constant;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.TagChecksum.ChecksumSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Operand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ExternalIdent;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExternalIdent;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.TagChecksum.SaftySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ExternalStructuredTagAccessIdent;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.SwTarget.Interfaces.CoreObject;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Diagnostics;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Common.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ExternalSimpleAccessIdent;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// TagIdentFactoryImpl
    /// </summary>
    internal sealed class TagIdentFactoryImpl : ITagIdentFactory
    {
        /// <summary>
        /// The services required by this tag ident factory.
        /// </summary>
        private readonly IRequiredServicesForTagCreation m_RequiredServices;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="requiredServices">The services required by this tag ident factory.</param>
        internal TagIdentFactoryImpl(IRequiredServicesForTagCreation requiredServices)
        {
            // Every method dereferences m_RequiredServices without further checks, so a null
            // services object is rejected once here.
            if (requiredServices == null)
            {
                throw new ArgumentNullException("requiredServices");
            }
            this.m_RequiredServices = requiredServices;
        }

        /// <inheritdoc/>
        public IIdent CreateTagIdent(CrossRefLocation? xrefLocation, IBLTag blTag)
        {
            if (blTag == null)
            {
                throw new ArgumentNullException("blTag");
            }

            // Callers of this overload must handle a null result; it also occurs when the
            // classification below matches no known kind.
            if (!blTag.GetPlc().Equals(this.m_RequiredServices.TargetInfo.TargetCoreObject))
            {
                // block compiler sometimes asks for tag idents of tag which are not stored on the top level bl folder of the plc. 
                // In previous versions this has lead to functional issues, since a full hardware tag is not made available by the target accessor.
                // This mapper does not create a normal tag ident for these cases.
                return null;
            }

            // A null location means no cross-reference is being recorded, so all ident scopes are
            // searched; with a location the search is limited to the current scopes.
            var searchMode = xrefLocation == null ? IdentSearchMode.searchAllIdentScopes : IdentSearchMode.searchCurrentIdentScopes;
            var existingTag = this.m_RequiredServices.IdentRepository.Find(blTag.Name, OperandScope.Any, AccessModifier.None, searchMode);
            if (existingTag.Instance != null)
            {
                // A reused ident only gets the new location; with a null location nothing is
                // recorded here, unlike the name-based overload, which calls AddReference.
                if (xrefLocation != null)
                {
                    existingTag.Instance.AddLocation(xrefLocation.Value);
                }

                return existingTag.Instance;
            }

            // Tag kinds not listed below fall to the default branch and yield null.
            switch (TagServiceEncapsulatingModule.ClassifyBLTag(blTag))
            {
                case TagServiceEncapsulatingModule.TagKind.Constant:
                    return this.m_RequiredServices.ConstantIdentFactory().CreateTagConstant(xrefLocation, this.m_RequiredServices.ConstantsSystem.FromCoreObject(blTag.GetCoreObject()));
                // Child tags, simple or structured, both go to the structured access factory,
                // while both root tag kinds go to the simple access factory; in each case the BL
                // tag is wrapped by ImTagFactory using the SPL tag service.
                case TagServiceEncapsulatingModule.TagKind.SimpleChildTag:
                case TagServiceEncapsulatingModule.TagKind.StructuredChildTag:
                    return this.m_RequiredServices.StructuredTagAccessIdentFactory().CreateStructuredTagAccess(xrefLocation, ImTagFactory.GetImTag(blTag, this.m_RequiredServices.TagSystem.GetSplTagService()));
                case TagServiceEncapsulatingModule.TagKind.SimpleRootTag:
                case TagServiceEncapsulatingModule.TagKind.StructuredRootTag:
                    return this.m_RequiredServices.SimpleTagAccessIdentFactory().CreateSimpleAccessByTag(xrefLocation, ImTagFactory.GetImTag(blTag, this.m_RequiredServices.TagSystem.GetSplTagService()), AccessModifier.None);
                default:
                    return null;
            }
        }

        /// <inheritdoc/>
        public IIdent CreateTagIdent(CrossRefLocation? xrefLocation, string name, AccessModifier modifier)
        {
            // A tag lookup takes priority; constants are only tried when no tag matches the name.
            var tag = this.m_RequiredServices.TagRepository.FindTagByName(name);
            if (tag != null)
            {
                // Tag name can change in case sensitive branches, so compare with base case
                if (!string.Equals(name, tag.Name, StringComparison.Ordinal))
                {
                    // The repository is searched with the stored tag name, so for example a
                    // request for "motor" can reuse an ident already registered as "Motor"; when
                    // the names match exactly, no repository lookup happens and a new simple
                    // access is created directly below.
                    var externalIdent = this.m_RequiredServices.IdentRepository.Find(tag.Name, OperandScope.Any, modifier, xrefLocation == null ? IdentSearchMode.searchAllIdentScopes : IdentSearchMode.searchCurrentIdentScopes);
                    if (externalIdent.Instance != null)
                    {
                        if (xrefLocation != null)
                        {
                            externalIdent.Instance.AddLocation(xrefLocation.Value);
                        }
                        else
                        {
                            // Without a location the reused ident records a plain reference
                            // instead of a cross-reference location.
                            externalIdent.Instance.AddReference();
                        }

                        return externalIdent.Instance;
                    }
                }

                return this.m_RequiredServices.SimpleTagAccessIdentFactory().CreateSimpleAccessByTag(xrefLocation, tag, modifier);
            }

            // Only tags can carry an access modifier, so a name that is not a tag but comes with a
            // modifier yields null instead of a constant.
            if (modifier != AccessModifier.None)
            {
                return null;
            }

            IIMConstant constant = this.m_RequiredServices.ConstantsSystem.ByName(name);
            if (constant != null)
            {
                return this.m_RequiredServices.ConstantIdentFactory().CreateTagConstant(xrefLocation, constant);
            }

            // Neither a tag nor a constant carries this name.
            return null;
        }

        /// <inheritdoc/>
        public ISimpleAccess CreateSimpleAccessInternal(CrossRefLocation? xrefLocation,
            IImTag imTag,
            PathElement[] structurePath,
            AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier)
        {
            // Only structurePath is checked; imTag is dereferenced on the next lines without a
            // check.
            if (structurePath == null)
            {
                throw new ArgumentNullException("structurePath");
            }

            ISimpleAccess ret = null;
            IImTagDatatype gLinkDt = imTag.DataType;
            // The structured factory is tried only when the data type has a storage object, is an
            // IECPL object, and the path holds the root plus at least one component.
            if (gLinkDt?.StorageObject != null && gLinkDt.IsIecplObject && structurePath.Length > 1)
            {
                ret = this.m_RequiredServices
                    .StructuredTagAccessIdentFactory()
                    .CreateStructuredTagAccessInternal(
                        xrefLocation,
                        imTag,
                        structurePath,
                        modifier,
                        simpleAccessModifier);
            }

            // Reached both when the condition above was false and when the structured factory
            // returned null.
            if (ret == null)
            {
                if (modifier == AccessModifier.None)
                {
                    // Slice resolution runs only without an incoming modifier; the resolved path
                    // and modifier replace the originals for the rest of this method.
                    Tuple<ModifierCheck, StructuredPath, AccessModifier> resolvedSliceAccess_InsidePath = new StructuredPath(structurePath).ResolveSliceAccess_InsidePath(modifier);
                    structurePath = resolvedSliceAccess_InsidePath.Item2.Elements;
                    modifier = resolvedSliceAccess_InsidePath.Item3;

                    // More than one element after resolution still means a component access below
                    // the root.
                    if (structurePath.Length > 1)
                    {
                        // partial access is not allowed
                        if (simpleAccessModifier == SimpleAccessModifier.noComponentAccess)
                        {
                            return null;
                        }

                        // Since no tag or udt, root must be a udt, else structured access
                        return this
                            .m_RequiredServices
                            .StructuredTagAccessIdentFactory()
                            .CreateStructuredTagAccessWithoutTagOrUdt(
                            xrefLocation,
                            imTag,
                            structurePath,
                            modifier,
                            simpleAccessModifier);
                    }
                }

                // From here on only the root element is used, so an index or dereference on the
                // root cannot be expressed as a simple access and yields null.
                if ((structurePath[0].Indices != null && structurePath[0].Indices.Length != 0) ||
                    structurePath[0].DerefFlagsValue != DerefFlags.None)
                {
                    return null;
                }

                // FailSafe is overwritten after extraction so that the safety subsystem, not the
                // extracted data, decides the flag.
                SimpleAttributesStruct attributes = this.m_RequiredServices.TagDataExtractor.ExtractFrom(imTag);
                attributes.BaseAttributes.FailSafe = this.m_RequiredServices.SafetySubsystem.IsSafetyTag(imTag);

                ret = this
                    .m_RequiredServices
                    .SimpleTagAccessIdentFactory()
                    .CreateSimpleAccessInternal(
                    xrefLocation,
                    attributes.Range,
                    attributes.BaseAttributes.AbsOffset,
                    simpleAccessModifier,
                    modifier,
                    attributes);
            }

            return ret;
        }

        /// <inheritdoc/>
        public StructuredTagLookUpResult FindOrCreateTag(IecplTagAddress iecplTagAddress, TypeClass expectedType, bool createTag, out IdentStates identState, bool forceMatchingType = false)
        {
            // Pure delegation to the simple access factory, which does the lookup and optional
            // creation.
            return this.m_RequiredServices.SimpleTagAccessIdentFactory().FindOrCreateTag(iecplTagAddress, expectedType, createTag, out identState, forceMatchingType);
        }

        /// <inheritdoc/>
        public ISimpleAccess CreateSimpleAccessInternal(CrossRefLocation? xrefLocation,
            IecplTagAddress iecplTagAddress,
            SimpleAccessModifier simpleAccessModifier,
            AccessModifier modifier,
            bool createTag,
            TypeClass expectedType,
            bool forceMatchingType)
        {
            // Local and TsL ranges are refused with an exception rather than null, because they
            // must go through interface accesses.
            if (iecplTagAddress.Range == OperandRange.TsL || iecplTagAddress.Range == OperandRange.LData)
            {
                throw
                    new IdentManagerException(
                        "The OperandRange is local or TsL ==> Please use InterfaceAccess instead of SimpleAccess !");
            }

            OperandWidth width = iecplTagAddress.Width;
            // TPar and IOPar accesses always use block width, whatever width the address carries.
            if (iecplTagAddress.Range == OperandRange.TPar || iecplTagAddress.Range == OperandRange.IOPar)
            {
                width = OperandWidth.Block;
            }

            // Width is settled before the type, so with an unknown width and anyType the width
            // comes from anyType and the type is then derived back from that width.
            if (width == OperandWidth.Unknown)
            {
                width = expectedType.TypeToWidth();
            }

            // For TPar or IOPar - with unknown datatype ==> Create a Block Range on the fly!
            if (expectedType == TypeClass.anyType)
            {
                // For example, an IOPar address with anyType becomes a shallow-copy reference
                // type, a TPar address a deep-copy one, and any other range gets the unordered
                // type of its width.
                switch (iecplTagAddress.Range)
                {
                    case OperandRange.TPar:
                        expectedType = TypeClass.deepCopyReferenceType;
                        break;

                    case OperandRange.IOPar:
                        expectedType = TypeClass.shallowCopyReferenceType;
                        break;

                    default:
                        expectedType = width.WidthToUnorderedType();
                        break;
                }
            }

            // The cache lookup and the tag lookup both use the address with the normalized width.
            var adjustedIecplTagAddress = iecplTagAddress.WithWidth(width);

            // The ident repository must also implement ISimpleTagAccessRepository, otherwise this
            // cast throws InvalidCastException.
            var cachedIdent = ((ISimpleTagAccessRepository)this.m_RequiredServices.IdentRepository).FindSimpleAccess(xrefLocation, adjustedIecplTagAddress, simpleAccessModifier, modifier, expectedType, forceMatchingType);
            if (cachedIdent.Instance != null)
            {
                return cachedIdent.Instance;
            }

            IdentStates identState;
            StructuredTagLookUpResult ret =
                this.FindOrCreateTag(adjustedIecplTagAddress, expectedType, createTag, out identState, forceMatchingType);

            // A block interface hit turns the access into a structured access whose path is built
            // from the member's access path, with constants created by the constant ident factory.
            if (ret.BlockInterfaceLookUpResult != null)
            {
                IMember member = ret.BlockInterfaceLookUpResult.Value.Member;
                return
                    this.m_RequiredServices.StructuredTagAccessIdentFactory().CreateStructuredTagAccessInternal(
                        xrefLocation,
                        modifier,
                        simpleAccessModifier,
                        ret.Tag.DataType.StorageObject,
                        ret.Tag,
                        member.AccessPath.CreateStructurePathFromAccessPath(
                        xrefLocation,
                        this.m_RequiredServices.ConstantIdentFactory().CreateConstant,
                        this.m_RequiredServices.ParseConstants),
                        identState,
                        ret.BlockInterfaceLookUpResult.Value);
            }

            // Search for a alias ident
            if (ret.Tag != null && xrefLocation != null)
            {
                // An alias is only searched for when a location is being recorded; an ident linked
                // to the same tag is returned instead of a new access.
                var ident = ret.Tag == null ? null : this.m_RequiredServices.IdentRepository.FindSimpleAccessByLinkedTag(ret.Tag, modifier, simpleAccessModifier).Instance;
                if (ident != null)
                {
                    // The location is added only when the reused ident has a positive RefId.
                    if (ident.RefId > 0)
                    {
                        ident.AddLocation(xrefLocation.Value);
                    }

                    return ident;
                }
            }

            // Tag is created or found >> create the access as well
            uint address = iecplTagAddress.AbsoluteBitAddressOrIndex;
            // Range and address come from the original address, while width is the normalized one
            // computed above.
            SimpleAttributesStruct attributes = this.GetSimpleAttributes(iecplTagAddress.Range, width, address, simpleAccessModifier, expectedType, identState, ret.Tag);

            return
                this
                    .m_RequiredServices
                    .SimpleTagAccessIdentFactory()
                    .CreateSimpleAccessInternal(
                    xrefLocation,
                    iecplTagAddress.Range,
                    address,
                    simpleAccessModifier,
                    modifier,
                    attributes);
        }

        /// <inheritdoc/>
        public ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation,
            IecplTagAddress iecplTagAddress,
            SimpleAccessModifier modifier,
            TypeClass expectedType,
            bool createTag,
            bool forceMatchingType)
        {
            // Wrapper for old interface
            return this.CreateSimpleAccessInternal(xrefLocation, iecplTagAddress, modifier, AccessModifier.None, createTag, expectedType, forceMatchingType);
        }

        /// <summary>
        /// Derives the attributes of a new simple access from the tag when one exists, otherwise
        /// from the expected type and width, and folds tag validity, the read-length check and
        /// safety into the ident state.
        /// </summary>
        private SimpleAttributesStruct GetSimpleAttributes(OperandRange range,
            OperandWidth width,
            UInt32 address,
            SimpleAccessModifier modifier,
            TypeClass expectedType,
            IdentStates identState,
            IImTag imTag)
        {
            // The ident state starts as the state reported by the tag lookup, and the offset is
            // the absolute bit address or index.
            SimpleAttributesStruct retVal = new SimpleAttributesStruct { BaseAttributes = new BaseAttributes { IdentState = identState, AbsOffset = address } };
            if (imTag != null)
            {
                retVal.BaseAttributes.CoreObject = imTag.StorageObject;
            }

            // Type precedence is tag type, then the expected type, then the unordered type of the
            // width.
            if (imTag != null)
            {
                retVal.BaseAttributes.SwType = imTag.TypeAndBitsize;
            }
            else if (expectedType != TypeClass.anyType)
            {
                retVal.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromOperandType(expectedType);
            }
            else
            {
                retVal.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromOperandType(width.WidthToUnorderedType());
            }

            ITargetInfo targetInfo = this.m_RequiredServices.TargetInfo;

            if (imTag != null)
            {
                // A non-default tag validity state clears the ok flag and adds the tag's own
                // states, so an invalid tag cannot report ok.
                IdentStates tagIdentState = imTag.IsTagValid();
                if (tagIdentState != default(IdentStates))
                {
                    retVal.BaseAttributes.IdentState &= ~IdentStates.ok;
                    retVal.BaseAttributes.IdentState |= tagIdentState;
                }
            }

            retVal.BaseAttributes.Name = imTag == null ? string.Empty : imTag.Name;
            // Bit size comes from the tag's data type length when available, otherwise from the
            // operand width.
            retVal.BaseAttributes.BitSize = imTag?.DataType != null ? imTag.DatatypeLengthInBit : width.WidthToBitsize();
            retVal.BaseAttributes.Accessibility = imTag?.BlockinterfaceAccessibility ?? Accessibility.Unknown;
            retVal.ModifiedTime = imTag?.ModifiedTime ?? DateTime.MinValue;
            retVal.IsReadOnly = imTag != null && imTag.IsReadOnly;
            retVal.BaseAttributes.ParentSpecificStatement = range.OperandRangeToParentSpecificStatement();
            retVal.BaseAttributes.FailSafe = this.m_RequiredServices.SafetySubsystem.IsSafetyTag(imTag);

            if (modifier == SimpleAccessModifier.maxReadLength)
            {
                if ((range != OperandRange.I && range != OperandRange.Q) ||
                    (targetInfo.IsClassicPLC && width == OperandWidth.B))
                {
                    retVal.BaseAttributes.IdentState |= IdentStates.accessTooLong;
                }
            }

            // A state with no flags at all means nothing went wrong, so it is mapped to ok.
            if (retVal.BaseAttributes.IdentState == default(IdentStates))
            {
                // Let's pretend to the outside world, that this is a valid access and not an ident structure
                retVal.BaseAttributes.IdentState = IdentStates.ok;
            }

            // The range is stored last and is the only field set outside BaseAttributes apart from
            // timestamp and read-only flag.
            retVal.Range = range;
            return retVal;
        }
    }
}
