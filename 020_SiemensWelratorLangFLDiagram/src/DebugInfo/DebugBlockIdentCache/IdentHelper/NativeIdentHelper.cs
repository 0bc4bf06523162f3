using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;

using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Serializing;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    /// This class provides all the functionality to serialize and deserialize 
    /// <see cref="INativeIdent">INativeIdent</see> instances. It also provide functionality 
    /// to create a new instance identical to a given one without using the IdentManager.
    /// <note type="note">Please note that this class does not add the generated instances to the IdentManager!</note>
    /// </summary>
    internal class NativeIdentHelper : IdentHelperBase, IIdentHelper
    {
        #region Constants
        /// <summary>
        /// The XML element written by the <see cref="NativeIdentHelper">NativeIdentHelper</see> 
        /// for an instance of type <see cref="INativeIdent">INativeIdent</see>. 
        /// </summary>
        public const string xmlElement = "NativeIdent";
        /// <summary>
        /// The attribute names are part of the stored XML format. ReadIdentXmlInternal looks
        /// attributes up by these same constants, so renaming one makes existing debug information
        /// unreadable.
        /// </summary>
        private const string xmlLocation = "Location";
        private const string xmlNumber = "Number";
        private const string xmlPtrArea = "PtrArea";
        private const string xmlScope = "Scope";
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the <see cref="NativeIdentHelper">NativeIdentHelper</see> class.
        /// </summary>
        /// <param name="identManager">identManager</param>
        /// <param name="identDepository">identDepository</param>
        /// <param name="workingContext">workingContext</param>
        /// <param name="debugBlockIdentCache">debugBlockIdentCache</param>
        public NativeIdentHelper(IIdentManager identManager, 
            IIdentDepository identDepository,
            IWorkingContext workingContext,
            Interfaces.IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache) 
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        { }
        #endregion

        #region Overrides
        /// <summary>
        /// Method to retrieve the very name of a given <see cref="IIdent">IIdent</see> instance 
        /// (If there is no such name, this method returns <see langword="null" />).
        /// </summary>
        /// <param name="ident">ident</param>
        /// <returns>ident's name (if available)</returns>
        protected override string GetNameForIdent(IIdent ident)
        {
            // Stays null for anything that is not an INativeIdent, so callers must accept a null
            // name.
            string name = null;
            if (ident is INativeIdent)
            {
                INativeIdent identAsNatItem = ident as INativeIdent;
                // The base name is always Scope_Location_Number. The branches below only append a
                // readable suffix, so the base part alone still tells identifiers apart.
                name = string.Format("NativeIdent_{0}_{1}_{2}", 
                    identAsNatItem.Scope, identAsNatItem.Location, identAsNatItem.Number);
                if (identAsNatItem.Scope == OperandScope.REGISTER)
                {
                    if (identAsNatItem.Location == Location.REGISTER)
                    {
                        // The array index is the register number: number 1 appends "_RLO" and
                        // number 8 appends "_BR". Reordering the entries changes every generated
                        // register name.
                        string[] registers = new string[9] { "NFL", "RLO", "STA", "OR", "OS", "OV", "A0", "A1", "BR" };

                        // Numbers outside 0..8 keep the plain base name instead of indexing past
                        // the table.
                        if (identAsNatItem.Number >= 0
                            && identAsNatItem.Number < registers.Length)
                        {
                            name += "_" + registers[identAsNatItem.Number];
                        }
                    }
                    else if (identAsNatItem.Location == Location.ACCU)
                    {
                        // Only accumulator numbers 2 and 3 get a suffix: 2 appends "_ACCU1" and 3
                        // appends "_ACCU2". Any other number keeps the base name.
                        if (identAsNatItem.Number == 2)
                        {
                            name += "_ACCU1";
                        }
                        else if (identAsNatItem.Number == 3)
                        {
                            name += "_ACCU2";
                        }
                    }
                }
                else if (identAsNatItem.Scope == OperandScope.NATIVE_GLOBAL || identAsNatItem.Scope == OperandScope.NATIVE_INSTANCE)
                {
                    // For global and instance scope, number 0 appends "_DB1" and number 1 appends
                    // "_DB2". Other numbers add nothing.
                    if (identAsNatItem.Number == 0)
                    {
                        name += "_DB1";
                    }
                    else if (identAsNatItem.Number == 1)
                    {
                        name += "_DB2";
                    }
                }
                // ...SystemParameter: there is no number, and nothing else available for the name
            }
            return name;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the identifier through the depository rather than the IdentManager, so it is not
        /// registered there.
        /// </summary>
        private INativeIdent CreateNativeIdent(TypeClass operandType, Location location, OperandScope scope, int slotNumber)
        {
            return this.IdentDepository.DepositNativeIdent(operandType, location, scope, slotNumber);
        }
        /// <summary>
        /// Two identifiers match only if both are non-null and agree on location, number, scope and
        /// software type. The XOR tests also reject a pair where exactly one side is a register or
        /// exactly one side is an indirect, even if every plain field agrees.
        /// </summary>
        private bool HasSameContent(INativeIdent nativeDirect1, INativeIdent nativeDirect2)
        {
            if (nativeDirect1 == null || nativeDirect2 == null)
            {
                return false;
            }
            else if (nativeDirect1 is INativeRegister ^ nativeDirect2 is INativeRegister)
            {
                return false;
            }
            else if (nativeDirect1 is INativeIndirect ^ nativeDirect2 is INativeIndirect)
            {
                return false;
            }
            else if (nativeDirect1.Location != nativeDirect2.Location)
            {
                return false;
            }
            else if (nativeDirect1.Number != nativeDirect2.Number)
            {
                return false;
            }
            else if (nativeDirect1.Scope != nativeDirect2.Scope)
            {
                return false;
            }
            else if (!HasSameContentOperandSoftwareType(nativeDirect1.Type, nativeDirect2.Type))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private void WriteIdentXml(XmlWriter writer, int refId, INativeIdent nativeDirect)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (nativeDirect == null)
            {
                throw new ArgumentNullException("nativeDirect");
            }
            writer.WriteStartElement(NativeIdentHelper.xmlElement);

            this.WriteIdentXmlRefId(writer, refId);
            this.WriteOperandAttributes(writer, nativeDirect);
            // Location and Scope are written as enum names so that Enum.Parse can read them back.
            // Number is written as decimal text for UInt32.Parse.
            writer.WriteAttributeString(NativeIdentHelper.xmlLocation, nativeDirect.Location.ToString());
            writer.WriteAttributeString(NativeIdentHelper.xmlNumber, nativeDirect.Number.ToString());
            this.WriteIdentName(writer, nativeDirect);
            //For a deserialization of a NativeIdent is it not necessary to write the name because it will be retrieved 
            //at Serialization time. Therefore is the following very redundant. 
            //Meanwhile the name is also possible for other special NativeIdents like SystemParameter NativeIdents.
            this.GetNameForIdent(nativeDirect);
            writer.WriteAttributeString(NativeIdentHelper.xmlScope, nativeDirect.Scope.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Expects the reader to be positioned on the element the caller already read. A missing or
        /// unknown Location, Number or Scope attribute throws in Enum.Parse or UInt32.Parse, and
        /// the caller treats that as a nonconformant element.
        /// </summary>
        private INativeIdent ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            INativeIdent nativeIdent = null;

            refId = this.ReadIdentXmlRefId(reader);
            TypeClass typeClass;
            string typeClassString;
            int typeByteSize;
            OperandWidth operandWidth;
            uint operandIndirectionDepth;
            this.ReadOperandAttributes(reader, out typeClass, out typeClassString, out typeByteSize, out operandWidth, out operandIndirectionDepth);
            Location nativeIdentLocation = (Location)Enum.Parse(typeof(Location), reader.GetAttribute(NativeIdentHelper.xmlLocation));
            uint number = UInt32.Parse(reader.GetAttribute(NativeIdentHelper.xmlNumber));
            // The result is not used; the identifier is rebuilt from type class, location, scope
            // and number alone.
            this.ReadIdentName(reader);
            OperandScope deserializedScope = (OperandScope)Enum.Parse(typeof(OperandScope),
                reader.GetAttribute(NativeIdentHelper.xmlScope));
            nativeIdent = this.CreateNativeIdent(typeClass, nativeIdentLocation, deserializedScope, (int)number);
            // The type class, width and indirection depth read from the file are checked against
            // the rebuilt identifier, so a mismatch throws instead of returning a different
            // operand.
            this.CompareOperandAttributesThrowExceptionOnError(nativeIdent, typeClass, operandWidth, operandIndirectionDepth);
            return nativeIdent;
        }

        /// <summary>
        /// Builds an equivalent identifier from type class, location, scope and number, then checks
        /// both binary coding and content. Any difference throws DebugBlockIdentCacheException
        /// rather than returning a copy that could decode differently.
        /// </summary>
        private INativeIdent CacheNativeIdent(INativeIdent nativeIdentToCache)
        {
            if (nativeIdentToCache == null)
            {
                throw new ArgumentNullException("nativeIdentToCache");
            }

            INativeIdent cachedNativeIdent = this.CreateNativeIdent(nativeIdentToCache.Type.TypeClass,
                nativeIdentToCache.Location,
                nativeIdentToCache.Scope,
                (int)nativeIdentToCache.Number);

            this.CompareBinaryCoding(nativeIdentToCache, cachedNativeIdent);
            if (!this.HasSameContent(nativeIdentToCache, cachedNativeIdent))
            {
                throw new DebugBlockIdentCacheException("Caching the INativeIdent (native direct) was not successfull.");
            }
            return cachedNativeIdent;
        }
        #endregion

        #region IIdentHelper Members
        /// <summary>
        /// Method to create a new instance cache an instance identical to a given one 
        /// with the <see cref="NativeIdentHelper">NativeIdentHelper</see>.
        /// <note type="note">This method does not add the generated instance to the IdentManager!</note>
        /// </summary>
        /// <param name="refIdOfCachedIdent">refIdOfCachedIdent</param>
        /// <param name="identToCache">identToCache</param>
        /// <returns></returns>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            // refIdOfCachedIdent is not used: unlike an indirect identifier, a native identifier
            // records no associated identifier. The hard cast throws for any other identifier
            // kind.
            return this.CacheNativeIdent((INativeIdent)identToCache);
        }

        /// <summary>
        /// Method to calculate if two <see cref="IIdent">IIdent</see> instances 
        /// handled by a <see cref="NativeIdentHelper">NativeIdentHelper</see> 
        /// have the same content 
        /// </summary>
        /// <param name="ident1">ident1</param>
        /// <param name="ident2">ident2</param>
        /// <returns>a boolean value that is <see langword="true" /> if both instances have the same content, else <see langword="false" /></returns>
        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            // A non-native argument throws InvalidCastException here instead of yielding false. A
            // null argument passes the cast and yields false.
            return this.HasSameContent((INativeIdent)ident1, (INativeIdent)ident2);
        }

        /// <summary>
        /// This method writes the XML representation of the <see cref="IIdent">IIdent</see> instance 
        /// known by a <see cref="NativeIdentHelper">NativeIdentHelper</see>.
        /// <note type="note">This method will be called within the try-block of a <see cref="DebugBlockIdentCache">DebugBlockIdentCache</see>.WriteXml method!</note>
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="refId">refId</param>
        /// <param name="ident">ident</param>
        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite,  XmlWriter writer, int refId, IIdent ident)
        {
            // identsToWrite is ignored because a native identifier has nothing that must be
            // written before it.
            this.WriteIdentXml(writer, refId, (INativeIdent)ident);
        }

        /// <summary>
        /// Method to read the <see cref="IIdent">IIdent</see> instance known by 
        /// a <see cref="NativeIdentHelper">NativeIdentHelper</see> from XML.
        /// <note type="note">This method should not read an XmlElement because the caller already did this.</note>
        /// <note type="note">This method is allowed to throw an exception when the XmlElement is not conformant.</note>
        /// <note type="note">This method will be called within the try-block of a <see cref="DebugBlockIdentCache">DebugBlockIdentCache</see>.ReadXml method!</note>
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="refId">refId</param>
        /// <returns>identToCreate</returns>
        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            return this.ReadIdentXmlInternal(reader, out refId);
        }
        #endregion
    }
}
