/*
 * Adapts one core object as part storage. Id, payload, payload version and meta are read and
 * written through the object's IIdentPartData attribute set, which is fetched on first use and
 * cached. MetaVersion is kept in an expando attribute instead. A missing version string reads as
 * the latest storage version.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    using System;
    using System.IO;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.PLRegEx;

    internal sealed class PartStorageObjectUsingObjectFrame : IPartStorageObject
    {
        /// <summary>
        /// Rejects null so every member can use m_PartObject without checks.
        /// </summary>
        public PartStorageObjectUsingObjectFrame(ICoreObject partObject)
        {
            if (partObject == null)
            {
                throw new ArgumentNullException("partObject");
            }

            m_PartObject = partObject;
        }

        public XmlPartId Id
        {
            get
            {
                // The attribute set stores the id as an int, and it is cast to and from XmlPartId
                // here.
                return (XmlPartId) PartData.PartID;
            }
            set
            {
                PartData.PartID = (int)value;
            }
        }

        public Stream Payload
        {
            get
            {
                return PartData.PayLoad.GetStream();
            }
            set
            {
                // Writes the new stream into the current payload value and assigns that value back
                // to the attribute set.
                var payload = PartData.PayLoad;
                payload.WriteFromStream(value);
                PartData.PayLoad = payload;
            }
        }

        public Version PayloadVersion
        {
            get
            {
                string version = PartData.PayLoadVersion;
                // An empty or missing version reads as IdentXmlStorageVersion.Latest, so data
                // without a stored version counts as current; a malformed string makes
                // Version.Parse throw.
                if (!String.IsNullOrEmpty(version))
                {
                    return Version.Parse(version);
                }

                return IdentXmlStorageVersion.Latest.StorageVersion;
            }
            set
            {
                PartData.PayLoadVersion = value.ToString();
            }
        }

        public Stream Meta
        {
            get
            {
                return PartData.Meta.GetStream();
            }
            set
            {
                var meta = PartData.Meta;
                meta.WriteFromStream(value);
                PartData.Meta = meta;
            }
        }

        public Version MetaVersion
        {
            get
            {
                // Read from the expando attribute named by MetaVersion_ExpandoName rather than
                // from the part attribute set.
                string version = m_PartObject.GetExpandoAttribute<string>(MetaVersion_ExpandoName);
                if (!String.IsNullOrEmpty(version))
                {
                    return Version.Parse(version);
                }

                return IdentXmlStorageVersion.Latest.StorageVersion;
            }
            set
            {
                m_PartObject.SetExpandoAttribute(MetaVersion_ExpandoName, value.ToString());
            }
        }

        public bool IsDeleting
        {
            get
            {
                return m_PartObject.IsDeleting;
            }
        }

        /// <summary>
        /// Always returns true; any exception from Delete propagates to the caller.
        /// </summary>
        public bool Delete()
        {
            m_PartObject.Delete();
            return true;
        }

        /// <summary>
        /// Only removes the link from the parent's IdentParts; unlike Delete, it does not call
        /// Delete on the part object.
        /// </summary>
        public void Detach()
        {
            m_PartObject.GetParent().RemoveLink(IdentContainerData.IdentParts, m_PartObject);
        }

        private IIdentPartData PartData
        {
            get
            {
                return m_PartData ??
                       (m_PartData = m_PartObject.GetAttributeSet<IIdentPartData>());
            }
        }

        private readonly ICoreObject m_PartObject;
        private IIdentPartData m_PartData;

        public const string MetaVersion_ExpandoName = "MetaVersion";
    }
}
