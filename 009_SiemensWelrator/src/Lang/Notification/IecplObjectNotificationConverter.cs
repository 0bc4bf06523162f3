/*
 * Translates between object-frame attribute and link changes and the IecplObjectAttributes values
 * that subscribers ask for, and resolves ObjectIds to IIECPLObject instances. Each private
 * descriptor property looks up an attribute set in the context's meta info by an interface's full
 * name. It then picks one attribute by name and wraps it in a new AttributeDescriptor on every
 * access. ToIecplObjectAttribute compares an incoming change against these descriptors in a fixed
 * order. GetAttributeDescriptions works in the opposite direction, turning the attributes a
 * subscription lists into descriptors. The core-text methods handle the block comment, which is
 * reached through relations rather than a registered attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// Converter for iecpl object notification description
    /// </summary>
    internal class IecplObjectNotificationConverter
    {
        #region fields

        /// <summary>
        /// Supplies object lookup for GetInstance and, through its Meta, the attribute sets the
        /// descriptors are built from.
        /// </summary>
        private readonly ICoreContext m_Context;
        private readonly IMetaInfo m_Meta;
        #endregion


        #region properties

        #region registered public CoreAttributes

        /// <summary>
        /// Read from the ICoreAttributes set. This keeps it apart from the Comment property below,
        /// which reads the attribute of the same name from the IGeneralBlockSourceData set.
        /// </summary>
        private AttributeDescriptor Title
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ICoreAttributes).FullName);
                var attributeInfo = attributeSetInfo.Attributes["Comment"];//now the title represents the comment
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor Name
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ICoreAttributes).FullName);
                var attributeInfo = attributeSetInfo.Attributes["Name"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor Protection
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ICoreAttributes).FullName);
                var attributeInfo = attributeSetInfo.Attributes["Protection"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }
        #endregion

        #region registered Page attributes

        #region registered public PageAttributes
        private AttributeDescriptor Comment
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["Comment"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor Language
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["BlockLanguage"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        /// <summary>
        /// Returns two descriptors, Number and BlockType, because a change to either one is
        /// reported as the single Header attribute. A new two-element array is built on each
        /// access.
        /// </summary>
        private IEnumerable<AttributeDescriptor> Address
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
                var numberAttributeInfo = attributeSetInfo.Attributes["Number"];
                var blockTypeAttributeInfo = attributeSetInfo.Attributes["BlockType"];
                return new[] { AttributeDescriptor.Create(numberAttributeInfo), AttributeDescriptor.Create(blockTypeAttributeInfo) };
            }
        }

        private AttributeDescriptor CompileArtifacts
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["CompileArtifacts"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor CreationId
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["CreationId"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor OnlySymbolicAccess
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IGeneralBlockSourceData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["OnlySymbolicAccess"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        #endregion

        #region registered public TimestampAttributes

        private AttributeDescriptor InterfaceModified
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ITimestampData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["InterfaceModified"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor StructureModified
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ITimestampData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["StructureModified"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor CodeModified
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ITimestampData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["CodeModified"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor LoadRelevantModified
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(ITimestampData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["LoadRelevantModified"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        #endregion

        #region registered public FailSafeAttributes

        private AttributeDescriptor IsFailSafe
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IFailSafe).FullName);
                var attributeInfo = attributeSetInfo.Attributes["IsFailSafe"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        private AttributeDescriptor HasFailsafeIntent
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IFailSafe).FullName);
                var attributeInfo = attributeSetInfo.Attributes["HasFailsafeIntent"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }

        #endregion
        #endregion

        #region IIecplObjectNotificationData
        /// <summary>
        /// Matches the whole IExpandoInformationData attribute set rather than one attribute, so a
        /// change to any attribute of that set is reported as ExpandoInformationData.
        /// </summary>
        private AttributeDescriptor AnyExpandoInformationData
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IExpandoInformationData).FullName);
                return AttributeDescriptor.AnyOfAttributeSet(attributeSetInfo);
            }
        }

        private AttributeDescriptor MakeDataOffsetsValid
        {
            get
            {
                var attributeSetInfo = m_Meta.GetAttributeSet(typeof(IMakeData).FullName);
                var attributeInfo = attributeSetInfo.Attributes["OffsetsValid"];
                return AttributeDescriptor.Create(attributeInfo);
            }
        }
        #endregion

        /// <summary>
        /// A new array of the six type ids is created on every read, so no caller shares or alters
        /// another caller's array.
        /// </summary>
        public static IEnumerable<TypeId> ValidTypes => new[]
        {
            DataBlockData.TypeId,CodeBlockData.TypeId,
            UserTypeData.TypeId,SystemDatatypeData.TypeId,
            FunctionBlockTemplateData.TypeId,TechnologicalDataBlockData.TypeId
        };
        #endregion

        #region constructor
        /// <summary>
        /// Private, so Create is the only way to get an instance. Meta is read once here and reused
        /// by every descriptor property.
        /// </summary>
        private IecplObjectNotificationConverter(ICoreContext context)
        {
            m_Context = context;
            m_Meta = m_Context.Meta;
        }
        #endregion

        #region static access methods

        public static IecplObjectNotificationConverter Create(ICoreContext coreContext)
        {
            return new IecplObjectNotificationConverter(coreContext);
        }
        #endregion

        /// <summary>
        /// Resolution order: first a normal lookup. If that finds nothing, a second lookup that
        /// also returns deleted objects, whose result is wrapped as a NullIecplObject. If that
        /// fails too, the method returns null.
        /// </summary>
        public IIECPLObject GetInstance(ObjectId objectId)
        {
            var coreObject = m_Context.LookupInstance(objectId);
            if (coreObject == null)
            {
                var loadParams = new LoadParams
                {
                    ReturnDeletedObjects = true
                };
                coreObject = m_Context.LookupInstance(objectId, loadParams);
                if (coreObject == null)
                    return null;
                else
                    return NullIecplObject.Create(coreObject);
            }
            
            // A TRef object found by the normal lookup is wrapped the same way instead of being
            // converted.
            if (coreObject.IsTRef)
            {
                return NullIecplObject.Create(coreObject); //keine TRef Unterstützung
            }
            // Only objects found by the normal lookup that are not TRef reach the full conversion
            // by IecplUtilities.
            return IecplUtilities.GetIECPLObject(coreObject);
        }

        /// <summary>
        /// Each check reads its descriptor property again, so every call repeats the meta lookups
        /// until the first match, and that first match decides the result. Example: a change of
        /// BlockType fails the five checks before Address and then matches Address's second
        /// element, giving Header.
        /// </summary>
        public IecplObjectAttributes ToIecplObjectAttribute(IAttributeChange attributeChange)
        {
            var attributeDescriptor = AttributeDescriptor.Create(attributeChange);
            if (Title.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.Title;
            }
            if (Name.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.Name;
            }
            if (Protection.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.ProtectionLevel;
            }
            if (Comment.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.Comment;
            }
            if (Language.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.Language;
            }
            // Any is needed here because Address yields two descriptors, and either one counts as
            // a Header change.
            if (Address.Any(d => d.Equals(attributeDescriptor)))
            {
                return IecplObjectAttributes.Header;
            }
            if (CompileArtifacts.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.CompileArtifacts;
            }
            if (CreationId.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.CreationId;
            }
            if (OnlySymbolicAccess.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.OnlySymbolicAccess;
            }
            if (InterfaceModified.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.InterfaceModified;
            }
            if (StructureModified.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.StructureModified;
            }
            if (CodeModified.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.CodeModified;
            }
            if (LoadRelevantModified.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.LoadRelevantModified;
            }
            if (IsFailSafe.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.IsFailSafe;
            }
            if (HasFailsafeIntent.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.HasFailSafeIntent;
            }
            if (AnyExpandoInformationData.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.ExpandoInformationData;
            }
            if (MakeDataOffsetsValid.Equals(attributeDescriptor))
            {
                return IecplObjectAttributes.MakeDataOffsetsValid;
            }

            // A change with no mapping returns None, and IecplObjectNotification drops changes
            // that map to None.
            return IecplObjectAttributes.None;
        }
        /// <summary>
        /// Only the BlockComment relation counts, and only when the link was added or removed.
        /// Every other link change gives None.
        /// </summary>
        public IecplObjectAttributes ToIecplObjectAttribute(ILinkChange linkChange)
        {
            if (linkChange.Relation.Id == GeneralBlockSourceData.BlockComment &&
                (linkChange.IsAdded || linkChange.IsRemoved))
            {
                return IecplObjectAttributes.Comment;
            }
            //relations from CoreText are not in a register
            return IecplObjectAttributes.None;
        }

        /// <summary>
        /// Builds descriptors for the attributes a description lists, in the listed order. A value
        /// without a case, such as None, adds nothing. A value listed twice adds its descriptors
        /// twice.
        /// </summary>
        public IEnumerable<AttributeDescriptor> GetAttributeDescriptions(IIecplObjectNotificationDescription description)
        {
            var attributeDescriptions = new List<AttributeDescriptor>();
            var iecplObjectAttributes = description.NotifyAttributes;
            foreach (var iecplObjectAttribute in iecplObjectAttributes)
            {
                switch (iecplObjectAttribute)
                {
                    case IecplObjectAttributes.Title:
                        attributeDescriptions.Add(Title);
                        break;
                    case IecplObjectAttributes.Name:
                        attributeDescriptions.Add(Name);
                        break;
                    case IecplObjectAttributes.ProtectionLevel:
                        attributeDescriptions.Add(Protection);
                        break;
                    case IecplObjectAttributes.Comment:
                        attributeDescriptions.Add(Comment);
                        break;
                    case IecplObjectAttributes.Language:
                        attributeDescriptions.Add(Language);
                        break;
                    // Header expands to both the Number and the BlockType descriptor, mirroring
                    // the Address check in ToIecplObjectAttribute.
                    case IecplObjectAttributes.Header:
                        attributeDescriptions.AddRange(Address);
                        break;
                    case IecplObjectAttributes.CompileArtifacts:
                        attributeDescriptions.Add(CompileArtifacts);
                        break;
                    case IecplObjectAttributes.CreationId:
                        attributeDescriptions.Add(CreationId);
                        break;
                    case IecplObjectAttributes.OnlySymbolicAccess:
                        attributeDescriptions.Add(OnlySymbolicAccess);
                        break;
                    case IecplObjectAttributes.InterfaceModified:
                        attributeDescriptions.Add(InterfaceModified);
                        break;
                    case IecplObjectAttributes.StructureModified:
                        attributeDescriptions.Add(StructureModified);
                        break;
                    case IecplObjectAttributes.CodeModified:
                        attributeDescriptions.Add(CodeModified);
                        break;
                    case IecplObjectAttributes.LoadRelevantModified:
                        attributeDescriptions.Add(LoadRelevantModified);
                        break;
                    case IecplObjectAttributes.IsFailSafe:
                        attributeDescriptions.Add(IsFailSafe);
                        break;
                    case IecplObjectAttributes.HasFailSafeIntent:
                        attributeDescriptions.Add(HasFailsafeIntent);
                        break;
                    case IecplObjectAttributes.ExpandoInformationData:
                        attributeDescriptions.Add(AnyExpandoInformationData);//not exactly correct
                        break;
                    case IecplObjectAttributes.MakeDataOffsetsValid:
                        attributeDescriptions.Add(MakeDataOffsetsValid);
                        break;
                }
            }
            return attributeDescriptions;
        }

        /// <summary>
        /// When Comment is requested, returns one CoreTextInfo that pairs
        /// BlockCommentCategoryData's type id with the BlockComment forward relation and the
        /// BlockTitle2ParentBlock backward relation. Otherwise returns an empty array.
        /// </summary>
        public IEnumerable<CoreTextInfo> GetCoreTextInfos(IIecplObjectNotificationDescription iecplObjectNotificationDescription)
        {
            var notifyAttributes = iecplObjectNotificationDescription.NotifyAttributes;
            if (notifyAttributes.Any(d=>d==IecplObjectAttributes.Comment) )
            {
                return new[] { new CoreTextInfo(BlockCommentCategoryData.TypeId, GeneralBlockSourceData.BlockComment, CodeBlockData.InRelations.BlockTitle2ParentBlock) };
            }
            return new CoreTextInfo[0];
        }

        /// <summary>
        /// Inverse of the backward relation used in GetCoreTextInfos, so a core-text change
        /// reported through that relation comes back as Comment. Any other relation id gives None.
        /// </summary>
        public IecplObjectAttributes CoreTextBackwardRelationToIecplObjectAttribute(RelationId coreTextBackwardRelationId)
        {
            if (coreTextBackwardRelationId == CodeBlockData.InRelations.BlockTitle2ParentBlock)
            {
                return IecplObjectAttributes.Comment;
            }
            return IecplObjectAttributes.None;
        }
    }

    /// <summary>
    /// A value triple naming a core-text category type and the forward and backward relations that
    /// connect it. Its properties are settable, and since it is a struct, each copy can be changed
    /// without affecting the others.
    /// </summary>
    struct CoreTextInfo
    {
        public TypeId CategoryTypeId { get; set; }
        public RelationId ForwardRelationId { get; set; }
        public RelationId BackwardRelationId { get; set; }

        public CoreTextInfo(TypeId categoryTypeId, RelationId forwardRelationId, RelationId backwardRelationId)
        {
            CategoryTypeId = categoryTypeId;
            ForwardRelationId = forwardRelationId;
            BackwardRelationId = backwardRelationId;
        }
    }
}
