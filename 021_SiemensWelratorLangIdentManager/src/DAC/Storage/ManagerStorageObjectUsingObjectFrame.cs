/*
 * Adapts an IdentContainerData core object to the storage-object interface used by the ident
 * manager. The constructor checks the core object's type and captures its IIdentContainerData
 * attribute set. Every property then reads or writes that attribute set directly, converting
 * between stored strings or ints and Version, XmlPartId and Stream values. Parts and relation
 * links are reached through the same core object. The cross-target copy state is the only other
 * state held, and it is determined lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class ManagerStorageObjectUsingObjectFrame : IManagerStorageObject
    {
        private readonly IIdentContainerData m_Data;
        /// <summary>
        /// Starts as NotDetermined and is filled in once by ResetCrossTargetCopyFlag from the
        /// container; later calls reuse the cached value.
        /// </summary>
        private CrossTargetCopyState m_CopyState;

        internal ManagerStorageObjectUsingObjectFrame(ICoreObject identContainer)
        {
            if (identContainer == null)
            {
                throw new ArgumentNullException(nameof(identContainer));
            }

            if (!CoreObject_IsInstanceOf_IdentContainerData(identContainer))
            {
                throw new ArgumentException("need an IdentContainerData");
            }

            IdentContainer = identContainer;
            m_Data = identContainer.GetAttributeSet<IIdentContainerData>();
            m_CopyState = CrossTargetCopyState.NotDetermined;
        }

        internal static bool
            CoreObject_IsInstanceOf_IdentContainerData(ICoreObject co)
        {
            // The null-conditional call plus == true turns a null object into false instead of
            // throwing.
            return co?.IsTypeOf(IdentContainerData.FullName) == true;
        }

        #region IManagerStorageObject

        public string ContextProviderGuid
        {
            get => m_Data.ContextProviderGuid;
            set => m_Data.ContextProviderGuid = value;
        }

        public Stream FilcMetaPayload
        {
            // Each read calls GetStream on the current blob again.
            get => m_Data.FilcMetaPayload.GetStream();

            set
            {
                // The blob is read, overwritten from the stream and assigned back, so the
                // attribute set receives the updated blob value.
                var blob = m_Data.FilcMetaPayload;
                blob.WriteFromStream(value);
                m_Data.FilcMetaPayload = blob;
            }
        }

        public Version FilcMetaPayloadVersion
        {
            // Version.Parse throws when the stored string is null, empty or malformed; unlike
            // PayLoadVersion, there is no fallback here.
            get => Version.Parse(m_Data.FilcMetaPayloadVersion);
            set => m_Data.FilcMetaPayloadVersion = value.ToString();
        }

        public XmlPartId NextFreePartId
        {
            get => (XmlPartId)m_Data.NextFreePartId;
            set => m_Data.NextFreePartId = (int)value;
        }

        public string PartMappingStrategy
        {
            get => m_Data.PartMappingStrategy;
            set => m_Data.PartMappingStrategy = value;
        }

        public Stream PayLoad
        {
            get => m_Data.PayLoad.GetStream();

            set
            {
                var blob = m_Data.PayLoad;
                blob.WriteFromStream(value);
                m_Data.PayLoad = blob;
            }
        }

        public Version PayLoadVersion
        {
            get
            {
                var versionString = m_Data.PayLoadVersion;
                return !string.IsNullOrEmpty(versionString) && Version.TryParse(versionString, out var version)
                    ? version
                    : IdentXmlStorageVersion.V15.StorageVersion;
            }

            set => m_Data.PayLoadVersion = value.ToString();
        }

        public IEnumerable<IPartStorageObject> GetParts()
        {
            // Parts are wrapped lazily as the caller enumerates; nothing is collected up front.
            foreach (var partCo in IdentContainer.EnumerateLinkedObjects_ThenDispose(IdentContainerData.IdentParts))
            {
                yield return new PartStorageObjectUsingObjectFrame(partCo);
            }
        }

        public ILinkAbstraction CreateLinkAbstraction(RelationIdentifier relationId)
        {
            // Model2OF throws InvalidOperationException for an identifier it does not map.
            return new LinkAbstractionUsingObjectFrame(this, Model2OF.RelationIdentifier2RelationId(relationId));
        }

        public void ResetCrossTargetCopyFlag()
        {
            if (CrossTargetCopyState.NotDetermined == m_CopyState)
            {
                // The container flag is read only while the cached state is still NotDetermined.
                m_CopyState = IdentManagerCrossTargetCopy.GetCrossTargetCopyFlag_OnIdentContainer(IdentContainer);
            }

            if (m_CopyState == CrossTargetCopyState.IdentContainerWasCopiedCrossingTargets)
            {
                // The container's flag is reset only when the cached state says the container was
                // copied across targets; any other state leaves it untouched.
                IdentManagerCrossTargetCopy.ResetCopyFlag_OnIdentContainer(IdentContainer);
            }
        }

        public string InternalDebugIdentification => IdentContainer.GetName();

        public IPartStorageObject CreatePart(XmlPartId id)
        {
            // The new part is created under this container and given its part id. Its payload and
            // meta blobs are seeded with minimal UTF-8 XML, so both hold well-formed XML from the
            // start.
            var co = IdentPartData.CreateInstance(IdentContainer.Context, IdentContainer);

            var identPartData = co.GetAttributeSet<IIdentPartData>();
            identPartData.PartID = (int)id;
            var blob = new CoreBlob();
            blob.WriteFromArray(Encoding.UTF8.GetBytes("<IdentXmlPart></IdentXmlPart>"));
            identPartData.PayLoad = blob;
            blob = new CoreBlob();
            blob.WriteFromArray(Encoding.UTF8.GetBytes("<Meta><IDS></IDS></Meta>"));
            identPartData.Meta = blob;

            return new PartStorageObjectUsingObjectFrame(co);
        }

        #endregion

        public ICoreObject IdentContainer { get; }
    }
}
