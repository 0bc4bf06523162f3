/*
 * Caches address idents for the debug block information and writes them to XML and reads them
 * back. An address can point at a storage area ident. The address itself holds that area's
 * ident-manager RefId. A side record in the cache's AssociatedIdents, keyed by the address's cache
 * ref id, holds the area's cache ref id instead. CacheIdent and ReadIdentXml both build the
 * address through CreateAddress, which fills that side record, and WriteIdentXml reads the record
 * back, so an address must be cached or read before it is written. Caching checks the new address
 * by content against the source, and reading checks it against the operand attributes in the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.CrossRefCollector;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Query;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    internal class AddressHelper : IdentHelperBase, IIdentHelper
    {
        /// <summary>
        /// Kept per address in AssociatedIdents; the value is a cache ref id, not an ident-manager
        /// RefId, so it can go into XML and be resolved again through the cache.
        /// </summary>
        private class AddressAssocicatedIdentInfo
        {
            private int m_WelratorStorageRefId;
            public AddressAssocicatedIdentInfo(int welratorStorageRefId)
            {
                this.m_WelratorStorageRefId = welratorStorageRefId;
            }
            public int WelratorStorageRefId
            {
                get
                {
                    return this.m_WelratorStorageRefId;
                }
            }
        }

        public const string xmlElement = "Address";
        private const string xmlWelratorStorageRefId = "WelratorStorageRefId";

        public AddressHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {

        }

        /// <summary>
        /// Resolves the cache ref id to an ident and stores that ident's own RefId in the new
        /// address; if the cache has no ident for the id, the address gets 0, meaning no storage
        /// area, while the side record still keeps the cache id as given.
        /// </summary>
        private IAddress CreateAddress(int refIdForNewAddress, int welratorStorageRefId)
        {
            IIdent welratorStorage = DebugBlockIdentCache.GetIdentFromRefId(welratorStorageRefId);

            IAddress address = ((IIdentFactory)IdentManager.IdentFactory).CreateAddressIdent(default(CrossRefLocation?), welratorStorage != null ? welratorStorage.RefId : 0);
            var addressAssocicatedIdentInfo = new AddressAssocicatedIdentInfo(welratorStorageRefId);
            DebugBlockIdentCache.AssociatedIdents.Add(refIdForNewAddress, addressAssocicatedIdentInfo);

            return address;
        }

        private void WriteIdentXml(IDebugBlockIdentCacheForIdentHelper debubBlockIdentCache, IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IAddress address)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            if (debubBlockIdentCache == null)
            {
                throw new ArgumentNullException("debubBlockIdentCache");
            }
            // The cast and lookup rely on CreateAddress having recorded this refId; the storage's
            // cache ref id from that record is what goes into the XML.
            AddressAssocicatedIdentInfo associatedIdentInfo = (AddressAssocicatedIdentInfo)debubBlockIdentCache.AssociatedIdents[refId];
            // Runs before the Address element is opened, so anything the cache writes here for the
            // storage ident ends up outside this element rather than nested in it.
            debubBlockIdentCache.CheckAssociatedIdentIsAlreadyWritten(identsToWrite, writer, associatedIdentInfo.WelratorStorageRefId);

            writer.WriteStartElement(xmlElement);
            WriteIdentXmlRefId(writer, refId);

            WriteOperandAttributes(writer, address);

            // Written as the cache ref id; ReadIdentXmlInternal resolves it through the cache, so
            // the storage ident has to be read before this address.
            writer.WriteAttributeString(xmlWelratorStorageRefId, associatedIdentInfo.WelratorStorageRefId.ToString());

            writer.WriteEndElement(); //end xmlElement
        }

        private bool HasSameContent(IAddress address1, IAddress address2)
        {
            if (address1 == null || address2 == null)
            {
                return false;
            }
            // The operand part is compared by the constant helper; only the storage area remains
            // to check below.
            if (!DebugBlockIdentCache.GetConstantHelper().HasSameContent(address1, address2))
            {
                return false;
            }
            // Only one side having a storage area is a mismatch, e.g. ids 0 and 7 give false.
            if ((address1.WelratorStorageRefID == 0) != (address2.WelratorStorageRefID == 0))
            {
                return false;
            }
            // Both ids are non-zero or both are zero here; two zeros mean no
            // storage area and count as equal without a lookup.
            if ((address1.WelratorStorageRefID != 0) && (address2.WelratorStorageRefID != 0))
            {
                // Each id belongs to its own address's ident manager, so each is resolved there;
                // the idents are then compared by content, since a cached and a source id for the
                // same area differ.
                IIdent address1StorageIdent = address1.IdentManager.Get(address1.WelratorStorageRefID);
                IIdent address2StorageIdent = address2.IdentManager.Get(address2.WelratorStorageRefID);
                if ((address1StorageIdent == null) || (address2StorageIdent == null))
                {
                    return false;
                }
                if (!DebugBlockIdentCache.IdentHasSameContent(address1StorageIdent, address2StorageIdent))
                {
                    return false;
                }
            }
            return true;
        }

        private IAddress ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            refId = ReadIdentXmlRefId(reader);

            TypeClass typeClass;
            string bitAccess;
            int byteNumber;
            OperandWidth operandWidth;
            uint bitNumber;
            // typeClass, operandWidth and bitNumber are checked against the new address below.
            ReadOperandAttributes(reader, out typeClass, out bitAccess, out byteNumber, out operandWidth, out bitNumber);

            // int.Parse throws if the attribute is missing or not an integer.
            int welratorStorageRefId = int.Parse(reader.GetAttribute(xmlWelratorStorageRefId));

            IAddress address = CreateAddress(refId, welratorStorageRefId);

            // The address is built from the storage id alone, so this throws if the attributes
            // read from the XML do not match what the new address reports.
            CompareOperandAttributesThrowExceptionOnError(address, typeClass, operandWidth, bitNumber);

            return address;
        }

        private IAddress CacheAddress(int refIdOfCachedIdent, IAddress addressToCache)
        {
            if (addressToCache == null)
            {
                throw new ArgumentNullException("addressToCache");
            }

            IAddress cachedAddress;

            int welratorStorageRefId = 0;
            // Translates the source's ident-manager RefId of its storage area into the cache's ref
            // id for the same ident; CreateAddress maps it back to a RefId from the cache's side.
            if (addressToCache.WelratorStorageRefID != 0)
            {
                IIdent addressStorageIdent = addressToCache.IdentManager.Get(addressToCache.WelratorStorageRefID);
                welratorStorageRefId = DebugBlockIdentCache.GetRefIdForIdent(addressStorageIdent);
            }
            cachedAddress = CreateAddress(refIdOfCachedIdent, welratorStorageRefId);

            // Round-trip check: the rebuilt address must match the source by content, including
            // its storage area.
            if (!HasSameContent(addressToCache, cachedAddress))
            {
                throw new DebugBlockIdentCacheException("Caching the IAddress was not successfull.");
            }

            return cachedAddress;
        }

        #region IIdentHelper

        /// <summary>
        /// The cast throws InvalidCastException for an ident that is not an IAddress; null passes
        /// the cast and is rejected by CacheAddress.
        /// </summary>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            return this.CacheAddress(refIdOfCachedIdent, (IAddress)identToCache);
        }

        /// <summary>
        /// A null on either side yields false rather than an exception.
        /// </summary>
        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            return this.HasSameContent((IAddress)ident1, (IAddress)ident2);
        }

        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            this.WriteIdentXml(this.DebugBlockIdentCache, identsToWrite, writer, refId, (IAddress)ident);
        }

        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            return this.ReadIdentXmlInternal(reader, out refId);
        }

        #endregion
    }
}
