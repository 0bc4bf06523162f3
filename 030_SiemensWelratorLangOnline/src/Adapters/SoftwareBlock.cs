/*
 * Wraps a block's core object as an ISoftwareBlock. The constructor reads the attribute sets once,
 * and the properties expose name, block ID, subtype, timestamp, unit and namespace facts from
 * them. Equality and hashing go through the wrapped core object, so two wrappers over the same
 * core object are equal and work as the same dictionary key.
 */
namespace Siemens.Welrator.Lang.Online.Adapters
{
    using System;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    internal class SoftwareBlock : ISoftwareBlock, ICoreObjectConvertible, IEquatable<ISoftwareBlock>
    {
        private readonly ICoreObject m_CoreObject;
        private readonly IGeneralBlockSourceData m_BlockSourceDataAttrSet;
        private readonly ICoreAttributes m_CoreAttributes;
        private readonly ITimestampData m_TimestampData;
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;
        private readonly string m_Subtype;
        private readonly INamespaceElementAttributes m_NameSpaceAttributes;

        /// <summary>
        /// Blocks without general block source data report BlockID.Empty instead of throwing.
        /// </summary>
        public BlockID BlockID
        {
            get
            {
                if (m_BlockSourceDataAttrSet != null)
                {
                    return new BlockID(m_BlockSourceDataAttrSet.BlockType, m_BlockSourceDataAttrSet.Number);
                }
                return BlockID.Empty;
            }
        }

        /// <summary>
        /// A block already counts as deleted while its deletion is still in progress.
        /// </summary>
        public bool IsDeleted => m_CoreObject.IsDeleted || m_CoreObject.IsDeleting;

        public string Name => m_CoreAttributes.Name;

        public string Subtype => m_Subtype;

        public DateTime CodeModifiedTimestamp => m_TimestampData.CodeModified;

        /// <summary>
        /// Falls back to an empty string when the block has no unit service or that service has no
        /// unit.
        /// </summary>
        public string UnitName => m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(m_CoreObject)?.Unit?.Name ?? string.Empty;

        public bool HasNamespace => m_NameSpaceAttributes?.HasNamespace ?? false;

        public SoftwareBlock(ICoreObject offlineBlockCoreObj, ICoreExtensionFacade coreExtensionFacade)
        {
            m_CoreObject = offlineBlockCoreObj ?? throw new ArgumentNullException(nameof(offlineBlockCoreObj));
            m_CoreExtensionFacade = coreExtensionFacade ?? throw new ArgumentNullException(nameof(coreExtensionFacade));
            // Source data and namespace attributes are fetched with false and may be null, which
            // BlockID and HasNamespace handle. Core attributes and timestamp data are used without
            // a null check.
            m_BlockSourceDataAttrSet = (IGeneralBlockSourceData)offlineBlockCoreObj.GetAttributeSet(typeof(IGeneralBlockSourceData), false);
            m_CoreAttributes = (ICoreAttributes)offlineBlockCoreObj.GetAttributeSet(typeof(ICoreAttributes));
            m_NameSpaceAttributes = (INamespaceElementAttributes)offlineBlockCoreObj.GetAttributeSet(typeof(INamespaceElementAttributes), false);
            m_TimestampData = (ITimestampData)offlineBlockCoreObj.GetAttributeSet(typeof(ITimestampData));
            m_Subtype = m_CoreAttributes.Subtype;

            // This one subtype is reported as plain DB, so callers comparing Subtype see it as DB.
            if (m_Subtype == "DB.TO.COMM.TCON_PAR")
            {
                m_Subtype = "DB";
            }
        }

        ICoreObject ICoreObjectConvertible.ToCoreObject() => m_CoreObject;

        public override int GetHashCode() => m_CoreObject.GetHashCode();

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is SoftwareBlock o && m_CoreObject.Equals(o.m_CoreObject);
        }

        /// <summary>
        /// Gives the same result as Equals(object) for a SoftwareBlock, and returns false for null
        /// or for any other ISoftwareBlock implementation.
        /// </summary>
        public bool Equals(ISoftwareBlock obj)
        {
            return obj is SoftwareBlock o && m_CoreObject.Equals(o.m_CoreObject);
        }
    }
}
