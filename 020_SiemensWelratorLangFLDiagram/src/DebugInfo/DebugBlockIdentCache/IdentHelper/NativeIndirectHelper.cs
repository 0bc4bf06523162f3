/*
 * Serializes, deserializes and rebuilds native indirect idents for the debug block ident cache,
 * using the depository rather than registering anything with the IdentManager. An indirect has one
 * of two forms: a constant offset, or a slot offset taken from another native ident that the cache
 * knows by ref id. In the slot-offset form, CreateNativeIndirect records that ref id in the
 * cache's AssociatedIdents under the indirect's own ref id. WriteIdentXml later reads that entry
 * back, so a slot-offset indirect must have gone through CacheIdent or ReadIdentXml under the same
 * ref id before it is written. Caching rebuilds from a live ident, then verifies the copy with
 * CompareBinaryCoding and HasSameContent and throws if they disagree.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    /// This class provides all the functionality to serialize and deserialize 
    /// <see cref="INativeIndirect">INativeIndirect</see> instances. It also provide functionality 
    /// to create a new instance identical to a given one without using the IdentManager.
    /// <note type="note">Please note that this class does not add the generated instances to the IdentManager!</note>
    /// </summary>
    internal class NativeIndirectHelper : IdentHelperBase, IIdentHelper
    {
        #region class NativeIndirectAssocicatedIdentInfo
        /// <summary>
        /// Holds the cache ref id of the ident that supplies a native indirect's slot offset. The
        /// cache keeps it in AssociatedIdents under the indirect's own ref id, so writing can find
        /// the referenced ident again.
        /// </summary>
        private class NativeIndirectAssocicatedIdentInfo
        {
            private int m_SlotOffsetRefId;

            /// <summary>
            /// The value is set only here; the class offers no way to change it afterwards.
            /// </summary>
            public NativeIndirectAssocicatedIdentInfo(int slotOffsetRefId)
            {
                this.m_SlotOffsetRefId = slotOffsetRefId;
            }
            public int SlotOffsetRefId
            {
                get
                {
                    return this.m_SlotOffsetRefId;
                }
            }
        }
        #endregion

        #region Constants
        /// <summary>
        /// The XML element written by the <see cref="NativeIndirectHelper">NativeIndirectHelper</see> 
        /// for an instance of type <see cref="INativeIndirect">INativeIndirect</see>. 
        /// </summary>
        public const string xmlElement = "NativeIndirect";
        /// <summary>
        /// Reading looks up each attribute by the same constant it was written with, so renaming
        /// one of these stops earlier XML from being read.
        /// </summary>
        private const string xmlConstOffset = "ConstOffset";
        private const string xmlGranted = "Granted";
        private const string xmlNumber = "Number";
        private const string xmlScope = "Scope";
        private const string xmlSlotOffset = "SlotOffset";
        private const string xmlTypeSafe = "TypeSafe";
        private const string xmlTimerCounter = "TimerCounter";
        private const string xmlLocation = "Location";
        /// <summary>
        /// Optional attribute, written only for the slot-offset form. When it is absent or empty on
        /// reading, ref id 0 is used, which selects the constant-offset form.
        /// </summary>
        private const string xmlSlotOffsetIdentRefId = "SlotOffsetIdentRefId";
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the <see cref="NativeIndirectHelper">NativeIndirectHelper</see> class.
        /// </summary>
        /// <param name="identManager">identManager</param>
        /// <param name="identDepository">identDepository</param>
        /// <param name="workingContext">workingContext</param>
        /// <param name="debugBlockIdentCache">debugBlockIdentCache</param>
        public NativeIndirectHelper(IIdentManager identManager, 
            IIdentDepository identDepository,
            IWorkingContext workingContext,
            Interfaces.IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache) 
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Chooses the depository overload from slotOffsetIdentRefId. When it is non-zero, the
        /// ident must already be resolvable in the cache under that ref id, and constOffset and
        /// constOffsetNativeIndirectLocation are not used. When it is zero, the constant offset and
        /// the given location are passed instead. The indirect's own number is passed in both
        /// cases.
        /// </summary>
        private INativeIndirect CreateNativeIndirect(
            int refIdForNewNativeIndirect,
            OperandScope scope,
            bool granted,
            bool typeSafe,
            ParentSpecificStatement timerCount,
            int slotOffsetIdentRefId,
            uint constOffset,
            uint constOffsetNativeIndirectNumber,
            Location constOffsetNativeIndirectLocation
            )
        {
            INativeIndirect nativeIndirect;

            if (slotOffsetIdentRefId != 0)
            {
                // The cast requires the referenced ident to be a native ident; any other kind
                // throws InvalidCastException here.
                INativeIdent slotOffsetIdent = (INativeIdent)this.DebugBlockIdentCache.GetIdentFromRefId(slotOffsetIdentRefId);
                // Only the slot offset's Location, Scope and Number are handed to the depository.
                // Its ref id is kept separately in AssociatedIdents.
                nativeIndirect = this.IdentDepository.DepositNativeIndirect(
                    scope,
                    (int)constOffsetNativeIndirectNumber,
                    slotOffsetIdent.Location,
                    slotOffsetIdent.Scope,
                    (int)slotOffsetIdent.Number,
                    granted,
                    typeSafe,
                    timerCount);

                NativeIndirectAssocicatedIdentInfo associcatedIdentInfo = new NativeIndirectAssocicatedIdentInfo(slotOffsetIdentRefId);
                // The key is the ref id of the new indirect, not of the slot offset ident.
                // WriteIdentXml indexes AssociatedIdents with this same key.
                this.DebugBlockIdentCache.AssociatedIdents.Add(refIdForNewNativeIndirect, associcatedIdentInfo);
            }
            else
            {
                // Constant-offset form. This is the only place where the location argument is
                // used.
                nativeIndirect = this.IdentDepository.DepositNativeIndirect(
                    scope,
                    (int)constOffsetNativeIndirectNumber,
                    constOffsetNativeIndirectLocation,
                    constOffset,
                    granted,
                    typeSafe,
                    timerCount);
            }
            return nativeIndirect;
        }

        /// <summary>
        /// Method to retrieve the very name of a given <see cref="IIdent">IIdent</see> instance 
        /// (If there is no such name, this method returns <see langword="null" />).
        /// </summary>
        /// <param name="ident">ident</param>
        /// <returns>ident's name (if available)</returns>
        protected override string GetNameForIdent(IIdent ident)
        {
            // Stays null for any ident that is not an INativeIndirect.
            string name = null;

            if (ident is INativeIndirect)
            {
                INativeIndirect identAsNatIx = ident as INativeIndirect;
                // Ref id 0 is the marker for the constant-offset form throughout this class.
                if (identAsNatIx.SlotOffsetIdentRefId == 0)
                {
                    //e.g:  "NativeIndirect_NativeInstance_StorageAreaPointer_3_const_offset_7"
                    name = string.Format("NativeIndirect_{0}_{1}_{2}_const_offset_{3}",
                        new object[] { identAsNatIx.Scope.ToString(), identAsNatIx.Location.ToString(),
                        identAsNatIx.Number.ToString(), identAsNatIx.ConstOffset.ToString() });
                }
                else
                {
                    //e.g:  "NativeIndirect_NativeInstance_StorageAreaPointer_3_slot_offset_NativeDirect_Register_7"
                    INativeIdent slotOffstIdent = (INativeIdent)identAsNatIx.IdentManager.Get(identAsNatIx.SlotOffsetIdentRefId);
                    // The slot offset ident is fetched through the indirect's own IdentManager,
                    // not through the debug block cache. Its scope, location and number are
                    // appended after the indirect's own three fields.
                    name = string.Format("NativeIndirect_{0}_{1}_{2}_slot_offset_{3}_{4}_{5}",
                        new object[] { identAsNatIx.Scope.ToString(), identAsNatIx.Location.ToString(),
                        identAsNatIx.Number.ToString(), slotOffstIdent.Scope, slotOffstIdent.Location, slotOffstIdent.Number });
                }
            }
            return name;
        }
        /// <summary>
        /// Compares field by field and returns false at the first mismatch. Null on either side
        /// counts as different.
        /// </summary>
        private bool HasSameContent(INativeIndirect nativeIndirect1, INativeIndirect nativeIndirect2)
        {
            if (nativeIndirect1 == null
                || nativeIndirect2 == null)
            {
                return false;
            }
            else if (nativeIndirect1.ConstOffset != nativeIndirect2.ConstOffset)
            {
                return false;
            }
            else if (nativeIndirect1.Granted != nativeIndirect2.Granted)
            {
                return false;
            }
            else if (nativeIndirect1.Number != nativeIndirect2.Number)
            {
                return false;
            }
            else if (nativeIndirect1.Scope != nativeIndirect2.Scope)
            {
                return false;
            }
            else if (!HasSameContentOperandSoftwareType(nativeIndirect1.Type, nativeIndirect2.Type))
            {
                return false;
            }
            else if (nativeIndirect1.TypeSafe != nativeIndirect2.TypeSafe)
            {
                return false;
            }
            else if ((nativeIndirect1.SlotOffsetIdentRefId == 0) && (nativeIndirect2.SlotOffsetIdentRefId != 0))
            {
                return false;
            }
            else if ((nativeIndirect1.SlotOffsetIdentRefId != 0) && (nativeIndirect2.SlotOffsetIdentRefId == 0))
            {
                return false;
            }
            else if ((nativeIndirect1.SlotOffsetIdentRefId != 0) && (nativeIndirect2.SlotOffsetIdentRefId != 0))
            {
                // Each side's slot offset ident is resolved through that side's own IdentManager,
                // so an original and its copy are each looked up in their own context.
                IIdent nativeIndirect1SlotOffsetIdent = nativeIndirect1.IdentManager.Get(nativeIndirect1.SlotOffsetIdentRefId);
                IIdent nativeIndirect2SlotOffsetIdent = nativeIndirect2.IdentManager.Get(nativeIndirect2.SlotOffsetIdentRefId);
                // Delegates the comparison of the two slot offset idents to the cache, so they are
                // compared by the cache's rules rather than by the fields checked above.
                if (!this.DebugBlockIdentCache.IdentHasSameContent(nativeIndirect1SlotOffsetIdent, nativeIndirect2SlotOffsetIdent))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Both ref ids are 0, so both are constant-offset indirects and every compared
                // field has matched.
                return true;
            }
        }
        /// <summary>
        /// Writes one NativeIndirect element with all values as attributes. For the slot-offset
        /// form, refId must have an AssociatedIdents entry, created when the indirect was cached or
        /// read under that ref id.
        /// </summary>
        private void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, INativeIndirect nativeIndirect)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (nativeIndirect == null)
            {
                throw new ArgumentNullException("nativeIndirect");
            }

            // This runs before WriteStartElement, so anything the check writes with the same
            // writer ends up beside this element and not inside it.
            if (nativeIndirect.SlotOffsetIdentRefId != 0)
            {
                NativeIndirectAssocicatedIdentInfo assoicatedIdentInfo = this.DebugBlockIdentCache.AssociatedIdents[refId] as NativeIndirectAssocicatedIdentInfo;
                // Uses the ref id stored in the association, which is the cache's ref id for the
                // slot offset ident, not the indirect's SlotOffsetIdentRefId.
                this.DebugBlockIdentCache.CheckAssociatedIdentIsAlreadyWritten(identsToWrite, writer, assoicatedIdentInfo.SlotOffsetRefId);
            }

            writer.WriteStartElement(NativeIndirectHelper.xmlElement);

            // The ref id goes first; ReadIdentXmlInternal returns it through its out parameter so
            // the caller can register the rebuilt ident under it.
            this.WriteIdentXmlRefId(writer, refId);
            this.WriteOperandAttributes(writer, nativeIndirect);
            // The name is written but is not used when reading: ReadIdentXmlInternal discards the
            // name it reads.
            this.WriteIdentName(writer, nativeIndirect);
            writer.WriteAttributeString(NativeIndirectHelper.xmlConstOffset, nativeIndirect.ConstOffset.ToString());
            writer.WriteAttributeString(NativeIndirectHelper.xmlGranted, nativeIndirect.Granted.ToString());
            writer.WriteAttributeString(NativeIndirectHelper.xmlNumber, nativeIndirect.Number.ToString());
            writer.WriteAttributeString(NativeIndirectHelper.xmlScope, nativeIndirect.Scope.ToString());
            // ParentSpecificStatement is stored under the TimerCounter attribute name and parsed
            // back into ParentSpecificStatement on reading.
            writer.WriteAttributeString(NativeIndirectHelper.xmlTimerCounter, nativeIndirect.ParentSpecificStatement.ToString());
            writer.WriteAttributeString(NativeIndirectHelper.xmlLocation, nativeIndirect.Location.ToString());
            if (nativeIndirect.SlotOffsetIdentRefId != 0)
            {
                //This is for backward compatibility only: It is possible to examine old debug 
                //information for native indirects with a slot offset.
                //Therefore we have to write this (already normally obsolete) attribute.
                NativeIndirectAssocicatedIdentInfo assoicatedIdentInfo = this.DebugBlockIdentCache.AssociatedIdents[refId] as NativeIndirectAssocicatedIdentInfo;
                // The value written is the cache ref id from the association, so on reading it
                // resolves through GetIdentFromRefId in the same cache.
                writer.WriteAttributeString(NativeIndirectHelper.xmlSlotOffsetIdentRefId, assoicatedIdentInfo.SlotOffsetRefId.ToString());
            }
            writer.WriteAttributeString(NativeIndirectHelper.xmlTypeSafe, nativeIndirect.TypeSafe.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Reads only attributes of the element the caller is positioned on. Every attribute except
        /// SlotOffsetIdentRefId is required: a missing one makes Parse or Enum.Parse throw, and so
        /// does a malformed value.
        /// </summary>
        private INativeIndirect ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            INativeIndirect nativeIndirect = null;

            // The ref id read here is also passed to CreateNativeIndirect, so a slot-offset
            // association is keyed by the same id the caller receives.
            refId = this.ReadIdentXmlRefId(reader);
            TypeClass typeClass;
            string typeClassString;
            int typeByteSize;
            OperandWidth operandWidth;
            uint operandIndirectionDepth;
            this.ReadOperandAttributes(reader, out typeClass, out typeClassString, out typeByteSize, out operandWidth, out operandIndirectionDepth);
            // The name is read but discarded; the ident is rebuilt from the other attributes only.
            this.ReadIdentName(reader);
            uint constOffset = UInt32.Parse(reader.GetAttribute(NativeIndirectHelper.xmlConstOffset));
            bool granted = Boolean.Parse(reader.GetAttribute(NativeIndirectHelper.xmlGranted));
            uint number = UInt32.Parse(reader.GetAttribute(NativeIndirectHelper.xmlNumber));
            OperandScope deserializedScope = (OperandScope)Enum.Parse(typeof(OperandScope),
                reader.GetAttribute(NativeIndirectHelper.xmlScope));
            bool typeSafe = Boolean.Parse(reader.GetAttribute(NativeIndirectHelper.xmlTypeSafe));
            ParentSpecificStatement timerCount = (ParentSpecificStatement)Enum.Parse(typeof(ParentSpecificStatement),
                reader.GetAttribute(NativeIndirectHelper.xmlTimerCounter));
            Location enlocation = (Location)Enum.Parse(typeof(Location), reader.GetAttribute(NativeIndirectHelper.xmlLocation));
            // Nullable so an absent attribute can be told apart from a parsed value;
            // GetValueOrDefault below turns the absent case into 0. For example, a missing
            // attribute gives 0, and CreateNativeIndirect then takes the constant-offset branch.
            int? slotOffsetIdentRefId = null;
            String slotOffsetIdentRefAttr = reader.GetAttribute(NativeIndirectHelper.xmlSlotOffsetIdentRefId);
            if (!string.IsNullOrEmpty(slotOffsetIdentRefAttr))
            {
                slotOffsetIdentRefId = Int32.Parse(slotOffsetIdentRefAttr);
            }
            nativeIndirect = this.CreateNativeIndirect(
                refId,
                deserializedScope,
                granted,
                typeSafe,
                timerCount,
            //slotOffsetIdent: used for serialization/deserialization of NativeIndirect with slot offset
                slotOffsetIdentRefId.GetValueOrDefault(),
                constOffset,
                number,
                enlocation
                );
            // Passes the rebuilt ident along with the type class, width and indirection depth read
            // from the element, after the ident has been created.
            this.CompareOperandAttributesThrowExceptionOnError(nativeIndirect, typeClass, operandWidth, operandIndirectionDepth);
            return nativeIndirect;
        }
        /// <summary>
        /// Rebuilds a live indirect under refIdOfCachedIdent. In the slot-offset form, the
        /// referenced ident is mapped to its ref id in this cache, so the copy points at the
        /// cache's ident. That ident must therefore already be cached, because CreateNativeIndirect
        /// resolves it through GetIdentFromRefId.
        /// </summary>
        private INativeIndirect CacheNativeIndirect(int refIdOfCachedIdent, INativeIndirect nativeIndirectToCache)
        {
            if (nativeIndirectToCache == null)
            {
                throw new ArgumentNullException("nativeIndirectToCache");
            }

            INativeIndirect cachedNativeIndirect;
            // Stays 0 for a constant-offset source, which makes CreateNativeIndirect take its
            // constant-offset branch.
            int slotOffsetIdentRefIdOfChachedNativedIndirect = 0;

            if (nativeIndirectToCache.SlotOffsetIdentRefId != 0)
            {
                // Resolved through the source's own IdentManager; the cast requires a native
                // ident.
                INativeIdent slotOffsetIdent = (INativeIdent)nativeIndirectToCache.IdentManager.Get(nativeIndirectToCache.SlotOffsetIdentRefId);
                slotOffsetIdentRefIdOfChachedNativedIndirect = this.DebugBlockIdentCache.GetRefIdForIdent(slotOffsetIdent);
                if (slotOffsetIdent == null)
                {
                    throw new DebugBlockIdentCacheException("There is no slot offset ident for this INativeIndirect!");
                }
                INativeIdent slotOffsetIdentFromRefId = (INativeIdent)this.DebugBlockIdentCache.GetIdentFromRefId(slotOffsetIdentRefIdOfChachedNativedIndirect);
            }

            // The source's Location is passed as well but is used only in the constant-offset
            // branch.
            cachedNativeIndirect = this.CreateNativeIndirect(
                refIdOfCachedIdent,
                nativeIndirectToCache.Scope,
                nativeIndirectToCache.Granted,
                nativeIndirectToCache.TypeSafe,
                nativeIndirectToCache.ParentSpecificStatement,
            //slotOffsetIdent: used for serialization/deserialization of NativeIndirect with slot offset
                slotOffsetIdentRefIdOfChachedNativedIndirect,
                nativeIndirectToCache.ConstOffset,
                nativeIndirectToCache.Number,
                nativeIndirectToCache.Location);

            // Runs before the content check. Both checks must pass, or caching ends in an
            // exception.
            this.CompareBinaryCoding(nativeIndirectToCache, cachedNativeIndirect);

            // For the slot-offset form, this compares the source's slot offset ident with the
            // copy's, each resolved through its own IdentManager.
            if (!this.HasSameContent(nativeIndirectToCache, cachedNativeIndirect))
            {
                throw new DebugBlockIdentCacheException("Caching the INativeIndirectident was not successfull.");
            }
            return cachedNativeIndirect;
        }
        #endregion

        #region IIdentHelper Members
        /// <summary>
        /// Method to create a new instance cache an instance identical to a given one 
        /// with the <see cref="NativeIndirectHelper">NativeIndirectHelper</see>.
        /// <note type="note">This method does not add the generated instance to the IdentManager!</note>
        /// </summary>
        /// <param name="refIdOfCachedIdent">refIdOfCachedIdent</param>
        /// <param name="identToCache">identToCache</param>
        /// <returns></returns>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            // The cast throws InvalidCastException for any other ident kind. A null reference
            // passes the cast and then reaches the ArgumentNullException check.
            return this.CacheNativeIndirect(refIdOfCachedIdent, (INativeIndirect)identToCache);
        }

        /// <summary>
        /// Method to calculate if two <see cref="IIdent">IIdent</see> instances 
        /// handled by a <see cref="NativeIndirectHelper">NativeIndirectHelper</see> 
        /// have the same content 
        /// </summary>
        /// <param name="ident1">ident1</param>
        /// <param name="ident2">ident2</param>
        /// <returns>a boolean value that is <see langword="true" /> if both instances have the same content, else <see langword="false" /></returns>
        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            // A null on either side passes the cast and makes the typed overload return false.
            return this.HasSameContent((INativeIndirect)ident1, (INativeIndirect)ident2);
        }

        /// <summary>
        /// This method writes the XML representation of the <see cref="IIdent">IIdent</see> instance 
        /// known by a <see cref="NativeIndirectHelper">NativeIndirectHelper</see>.
        /// <note type="note">This method will be called within the try-block of a <see cref="DebugBlockIdentCache">DebugBlockIdentCache</see>.WriteXml method!</note>
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="refId">refId</param>
        /// <param name="ident">ident</param>
        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            // Passes identsToWrite through so the typed overload can make sure a slot offset ident
            // is written before this element.
            this.WriteIdentXml(identsToWrite, writer, refId, (INativeIndirect)ident);
        }

        /// <summary>
        /// Method to read the <see cref="IIdent">IIdent</see> instance known by 
        /// a <see cref="NativeIndirectHelper">NativeIndirectHelper</see> from XML.
        /// <note type="note">This method should not read an XmlElement because the caller already did this.</note>
        /// <note type="note">This method is allowed to throw an exception when the XmlElement is not conformant.</note>
        /// <note type="note">This method will be called within the try-block of a <see cref="DebugBlockIdentCache">DebugBlockIdentCache</see>.ReadXml method!</note>
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="refId">refId</param>
        /// <returns>identToCreate</returns>
        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            // refId comes from the element's ref id attribute and is also used as the key for any
            // slot-offset association.
            return this.ReadIdentXmlInternal(reader, out refId);
        }
        #endregion
    }
}
