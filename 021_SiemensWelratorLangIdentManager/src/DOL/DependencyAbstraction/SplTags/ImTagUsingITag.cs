/*
 * Adapts a tag-service ITag to the IImTag interface. Simple properties are read straight from the
 * wrapped tag, while accessibility, address, datatype, validity and logical address are converted
 * through TagConversionSupport. The business-logic tag is looked up again on every BlTag read: the
 * tag is resolved to its core object, and that object's business-logic connector is asked for the
 * tag service's logic. Equals, GetHashCode, LogicalAddress and the root-tag branch of Kind all
 * depend on that lookup. TypeAndBitsize chooses an IImType by testing label-type and structure
 * states in a fixed order.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.PseudoObjectDisplay;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Linq;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags
{
    internal class ImTagUsingITag : IImTag
    {
        /// <summary>
        /// The wrapped tag, checked for null in the constructor and never replaced, so every member
        /// can dereference it directly.
        /// </summary>
        private readonly ITag m_Tag;

        public ImTagUsingITag(ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            this.m_Tag = tag;
        }


        public object BlTag
        {
            // Yields null when the core object is not an IBusinessLogicConnector or its logic is
            // not an IBLTag. The result is typed as object, so internal callers cast it back with
            // "as IBLTag".
            get { return (CoreObjectResolver.ToCoreObject(m_Tag) as IBusinessLogicConnector)?.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag; }
        }

        public string Name
        {
            get { return m_Tag.Name; }
        }

        public string Comment
        {
            get { return m_Tag.Comment; }
        }

        public bool IsReadOnly
        {
            get { return m_Tag.IsReadonly; }
        }

        public DateTime ModifiedTime
        {
            get { return m_Tag.ModifiedTime; }
        }

        public Accessibility BlockinterfaceAccessibility
        {
            get
            {
                return TagConversionSupport.GetAccessibility(m_Tag).ToPublicAccessibility();
            }
        }

        public uint DatatypeLengthInBit
        {
            get { return (uint)m_Tag.DataType.SizeInBits; }
        }

        public IecplTagAddress Address
        {
            get
            {
                return TagConversionSupport.ConvertAddress(m_Tag);
            }
        }

        public IImTagDatatype DataType
        {
            get
            {
                return TagConversionSupport.GetImTagDatatype(m_Tag);
            }
        }

        public ICoreObject StorageObject
        {
            get
            {
                // Resolves the root tag rather than this tag, so every child element of a
                // structured tag reports its root's core object. TypeAndBitsize uses this to reach
                // the working context.
                return CoreObjectResolver.ToCoreObject(m_Tag.RootTag);
            }
        }

        public IImType TypeAndBitsize
        {
            get
            {
                // Handles unstructured tags whose data type is not a label type. Tags in the
                // label-reference or label-constant area get the Any operand type. All others get
                // an Undef type that keeps only the data type's name, with size 0.
                if (m_Tag.GetStates(TagStates.DataType_NOT_LABEL_TYPE).HasFlag(TagStates.DataType_NOT_LABEL_TYPE) && !m_Tag.IsStructuredTag)
                {
                    if (m_Tag.Address.Area == TagAddressArea.LabelReference || m_Tag.Address.Area == TagAddressArea.LabelConstant)
                    {
                        return new ImType(TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Any, false));
                    }
                    else
                    {
                        // Forget about bit size as it is not supported
                        return new ImType(SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Undef, 0u, m_Tag.DataType.Name));
                    }
                }
                else
                {
                    // Structured tags fall into three cases. A UDT label type gets bit size 0.
                    // When an LDF exists, the type is resolved by name and keeps the tag's size
                    // only if that succeeds. Any other structured tag keeps its full size.
                    if (m_Tag.IsStructuredTag)
                    {
                        if (m_Tag.GetStates(TagStates.LABELTYPE_IS_UDT).HasFlag(TagStates.LABELTYPE_IS_UDT))
                        {
                            return new ImType(new TagTypeAsSplType(m_Tag.DataType)) { BitSize = 0 };
                        }
                        else if (m_Tag.GetStates(TagStates.LDF_EXISTS).HasFlag(TagStates.LDF_EXISTS))
                        {
                            // With no storage object there is no working context, and the lookup
                            // falls through to the zero-size fallback.
                            IWorkingContext workingContext = this.StorageObject?.GetWorkingContext();
                            ISplType splType;
                            // The type factory is cast directly, so a factory that is not
                            // ISplTypeFactoryExtended raises InvalidCastException rather than
                            // reaching the fallback.
                            if (workingContext != null && ((ISplTypeFactoryExtended)SplTypes.GetTypeSystem(workingContext).GetTypeFactory()).TryCreateTypeFromName(m_Tag.DataType.Name, out splType))
                            {
                                return new ImType(splType) { BitSize = m_Tag.DataType.SizeInBits };
                            }
                            else
                            {
                                return new ImType(new TagTypeAsSplType(m_Tag.DataType)) { BitSize = 0 };
                            }
                        }
                        else
                        {
                            return new ImType(new TagTypeAsSplType(m_Tag.DataType)) { BitSize = m_Tag.DataType.SizeInBits };
                        }
                    }
                    else
                    {
                        // An unstructured label-type tag: BitSize is left at whatever ImType sets
                        // by default.
                        return new ImType(new TagTypeAsSplType(m_Tag.DataType));
                    }
                }
            }
        }

        public bool IsDuplicate
        {
            // Any bit of the Duplicate state counts, since the masked result is compared with
            // None.
            get { return m_Tag.GetStates(TagStates.Duplicate) != TagStates.None; }
        }

        public bool IsUnique
        {
            get { return !this.IsDuplicate; }
        }

        public IdentStates IsTagValid()
        {
            return TagConversionSupport.IsTagValid(m_Tag);
        }

        public bool IsStructured
        {
            get
            {
                return m_Tag.IsStructuredTag;
            }
        }

        public bool HasInvalidAddressMode
        {
            get
            {
                // Because of short-circuiting, the full validity check runs only when the address
                // itself reports valid.
                return !m_Tag.Address.IsValid || IsTagValid().HasFlag(IdentStates.TAG_INVALID_ADDRESS_ERROR);
            }
        }

        public TagServiceEncapsulatingModule.TagKind Kind
        {
            get
            {
                return ClassifyTag();
            }
        }

        public string LogicalAddress
        {
            get
            {
                // BlTag is passed as a callback, so the business-logic lookup happens only if
                // TagConversionSupport invokes it.
                return TagConversionSupport.GetLogicalAddress(m_Tag, () => BlTag as IBLTag);
            }
        }

        public IImTag GetRootTag
        {
            get
            {
                // A new wrapper is created on each read; identity comparison fails, but Equals
                // matches wrappers whose BlTag objects are equal.
                return new ImTagUsingITag(m_Tag.RootTag);
            }
        }

        public AccessPath GetAccessPath()
        {
            // Path elements map one-to-one and in order to AccessPathPart values, keeping each
            // element's name and indices.
            return new AccessPath(m_Tag.TagPathElements.Select((pathElement) => new AccessPathPart(pathElement.Element, pathElement.Indices)).ToList());
        }

        public override int GetHashCode()
        {
            // Hashes the business-logic tag, or uses 0 when there is none. This keeps equal
            // instances, which must share an equal non-null BlTag, on the same hash.
            return BlTag?.GetHashCode() ?? 0;
        }

        public override bool Equals(object o)
        {
            // When this instance's BlTag is null the result is false, so such a wrapper compares
            // unequal to every object, itself included.
            return (o is ImTagUsingITag imTagUsingITag) && (BlTag?.Equals(imTagUsingITag.BlTag) ?? false);
        }

        private TagServiceEncapsulatingModule.TagKind ClassifyTag()
        {
            // A parent marks a nested element, and its kind then depends only on whether it is
            // structured.
            if (m_Tag.Parent != null)
            {
                // Nested Tag
                if (m_Tag.IsStructuredTag)
                {
                    return TagServiceEncapsulatingModule.TagKind.StructuredChildTag;
                }
                else
                {
                    return TagServiceEncapsulatingModule.TagKind.SimpleChildTag;
                }
            }
            else
            {
                // Root Tag
                IBLTag bLTag = BlTag as IBLTag;

                // A root is structured only if the tag says so and the business-logic tag is
                // either absent or agrees. For example, IsStructuredTag true with
                // IsStructuredTag() returning false yields SimpleRootTag.
                if (m_Tag.IsStructuredTag && (bLTag == null || bLTag.IsStructuredTag() == true))
                {
                    return TagServiceEncapsulatingModule.TagKind.StructuredRootTag;
                }
                else
                {
                    return TagServiceEncapsulatingModule.TagKind.SimpleRootTag;
                }
            }
        }
    }



}
