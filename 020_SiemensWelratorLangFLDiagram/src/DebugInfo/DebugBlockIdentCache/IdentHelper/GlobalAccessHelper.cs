namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    #region Internal

    /// <summary>
    /// Ident helper for reading and writing IGlobalAccess from/to XML.
    /// </summary>
    internal class GlobalAccessHelper : WelratorStorageHelper, IIdentHelper
    {
        #region xml attribute identifiers

        /// <summary>
        /// xml element name
        /// </summary>
        public const string xmlElement = "GlobalAccess";

        /// <summary>
        /// Address xml attribute identifier.
        /// </summary>
        private const string xmlAddress = "Address";

        /// <summary>
        /// DBNumber xml attribute identifier.
        /// </summary>
        private const string xmlDBNumber = "DBNumber";

        /// <summary>
        /// Accessed area xml attribute identifier.
        /// </summary>
        private const string xmlAccessedArea = "AccessedArea";

        /// <summary>
        /// Access modifier xml attribute identifier.
        /// </summary>
        private const string xmlAccessModifier = "AccessModifier";

        #endregion xml attribute identifiers

        /// <summary>
        /// Initializes the <see cref="GlobalAccessHelper"/> class. All parameters must not be null.
        /// </summary>
        /// <param name="identManager">The Welrator ident manager.</param>
        /// <param name="identDepository">The Welrator ident depository.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="debugBlockIdentCache">The debug block ident cache for internal usage of the ident helper.</param>
        public GlobalAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache) : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {
        }

        /// <summary>
        /// Returns either a pooled global access from the depository or a newly created one with
        /// the given attributes. The caller owns the reference in both cases.
        /// </summary>
        private IGlobalAccess CreateGlobalAccess(TypeClass type, string typeName, uint bitSize, int dbNumber, ParameterArea accessedArea, uint address, AccessModifier modifier, bool isByteBool)
        {
            IGlobalAccess result = null;
            // Only some type classes go to the ident depository. For URef, UVoid, DataBlock,
            // Struct and TypedPointer, result stays null and the factory below always creates a
            // new object.
            switch (type)
            {
                case TypeClass.URef: //can not request URef from ident depository
                case TypeClass.UVoid: //no need to request from ident depository
                case TypeClass.DataBlock: //can not request data block from ident depository
                case TypeClass.Struct: //can not request structs from ident depository
                case TypeClass.TypedPointer:
                    break; //no need to request with DepositGlobalAccess - assume new global access object has to be created
                default:
                    result = this.IdentDepository.DepositGlobalAccess(dbNumber, address, bitSize, accessedArea, type, modifier, isByteBool);
                    break;
            }

            // Reuse the pooled object only if its type class matches and its type name matches,
            // ignoring case under the invariant culture. Otherwise a fresh object is built, so a
            // pooled entry with the same address but another type is never handed out.
            if (result == null || result.Type.TypeClass != type || string.Compare(typeName, result.Type.Name, true, CultureInfo.InvariantCulture) != 0)
            {
                // Not in pool;
                if (result != null)
                {
                    //Release IOperand only if TypeClass has changed / exist more than once
                    result.DeleteReference();
                    result = null;
                }
                result = ((IBaseIdentFactoryInternal)this.IdentManager.IdentFactory).CreateGlobalAccess(dbNumber, address, bitSize, accessedArea, type, modifier, isByteBool);
            }

            return result;
        }

        /// <summary>
        /// Gets the name for the ident which can be used to identify the coil. Can be null, if no further identification is possible.
        /// </summary>
        /// <param name="ident">The ident for which the name shall be returned.</param>
        /// <returns>Ident name or null.</returns>
        protected override string GetNameForIdent(IIdent ident)
        {
            string identName = null;
            // Other ident kinds get no name, so the result is null.
            if (ident is IGlobalAccess)
            {
                var globalAccess = (IGlobalAccess)ident;
                // AbsOffset is split into byte and bit. For example, DBNumber 5, type class Int,
                // AbsOffset 19 and area A give "DB5_Int_2.3_A", because 19 / 8 = 2 and 19 % 8 = 3.
                identName = string.Format("DB{0}_{1}_{2}.{3}_{4}", globalAccess.DBNumber.ToString(), globalAccess.Type.TypeClass.ToString(), (globalAccess.AbsOffset / 8).ToString(), (globalAccess.AbsOffset % 8).ToString(), globalAccess.AccessedArea.ToString());
            }

            return identName;
        }

        /// <summary>
        /// Checks if two given IGlobalAccess have the same content.
        /// </summary>
        /// <param name="globalAccess1">The first IGlobalAccess to use in comparison.</param>
        /// <param name="globalAccess2">The second IGlobalAccess to use in comparison.</param>
        /// <returns>True, if both IGlobalAccess instances have the same content, otherwise false.</returns>
        private bool HasSameContent(IGlobalAccess globalAccess1, IGlobalAccess globalAccess2)
        {
            // A null on either side counts as different content, even when both are null.
            if (globalAccess1 == null || globalAccess2 == null)
            {
                return false;
            }

            if (globalAccess1.DBNumber != globalAccess2.DBNumber)
            {
                return false;
            }

            if (globalAccess1.AbsOffset != globalAccess2.AbsOffset)
            {
                return false;
            }

            if (globalAccess1.BitSize != globalAccess2.BitSize)
            {
                return false;
            }

            if (globalAccess1.AccessedArea != globalAccess2.AccessedArea)
            {
                return false;
            }

            // Width is not a creation parameter, so this check catches a created object whose
            // width does not match the original.
            if (globalAccess1.Width != globalAccess2.Width)
            {
                return false;
            }

            // The type comparison is left to the shared helper so that nested type details are
            // compared as well.
            if (!HasSameContentOperandSoftwareType(globalAccess1.Type, globalAccess2.Type))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Write ident as XML to the given writer
        /// </summary>
        /// <param name="writer">XML writer to use for writing ident</param>
        /// <param name="refId">Reference id of ident</param>
        /// <param name="globalAccess">Ident to write</param>
        private void WriteIdentXml(XmlWriter writer, int refId, IGlobalAccess globalAccess)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (globalAccess == null)
            {
                throw new ArgumentNullException("globalAccess");
            }

            writer.WriteStartElement(xmlElement);

            this.WriteIdentXmlRefId(writer, refId);

            // write attributes for IOprand
            this.WriteOperandAttributes(writer, globalAccess);

            this.WriteIdentName(writer, globalAccess);

            // write attributes for IWelratorStorage
            this.WriteWelratorStorageAttributes(writer, globalAccess);

            writer.WriteAttributeString(xmlDBNumber, globalAccess.DBNumber.ToString());
            writer.WriteAttributeString(xmlAccessedArea, globalAccess.AccessedArea.ToString());
            // AbsOffset is stored under the Address attribute. When read back, it is passed to
            // creation as the address, so both must use the same unit.
            writer.WriteAttributeString(xmlAddress, globalAccess.AbsOffset.ToString());
            writer.WriteAttributeString(xmlAccessModifier, globalAccess.AccessModifier.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Read ident from given XML reader
        /// </summary>
        /// <param name="reader">XML reader to use for reading ident</param>
        /// <param name="refId">Reference id of ident, -1 if not defined</param>
        /// <returns>ident read</returns>
        private IGlobalAccess ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            refId = ReadIdentXmlRefId(reader);

            TypeClass typeKind;
            string typeName;
            int rank;
            OperandWidth operandWidth;
            uint bitsize;
            this.ReadOperandAttributes(reader, out typeKind, out typeName, out rank, out operandWidth, out bitsize);

            string pos = null;
            // The stored name is derived from the other attributes and is not used to rebuild the
            // ident.
            this.ReadIdentName(reader);

            // attributes for IWelratorStorage
            bool isByteBool;
            this.ReadWelratorStorageAttributes(reader, out isByteBool);

            // DBNumber
            int dbNumber = 0;
            // A missing or empty attribute falls back to 0 or the enum default. A value that is
            // present but malformed makes Parse throw.
            pos = reader.GetAttribute(xmlDBNumber);
            if (!string.IsNullOrEmpty(pos))
            {
                dbNumber = int.Parse(pos);
            }

            // Accessed area
            ParameterArea accessedArea = default(ParameterArea);
            pos = reader.GetAttribute(xmlAccessedArea);
            if (!string.IsNullOrEmpty(pos))
            {
                // Enum.Parse here is case-sensitive and throws for names that are not members of
                // ParameterArea.
                accessedArea = (ParameterArea)System.Enum.Parse(typeof(ParameterArea), pos);
            }

            // Address
            uint address = 0;
            pos = reader.GetAttribute(xmlAddress);
            if (!string.IsNullOrEmpty(pos))
            {
                address = uint.Parse(pos);
            }

            // Access modifier
            AccessModifier modifier = default(AccessModifier);
            pos = reader.GetAttribute(xmlAccessModifier);
            if (!string.IsNullOrEmpty(pos))
            {
                modifier = (AccessModifier)Enum.Parse(typeof(AccessModifier), pos);
            }

            IGlobalAccess identObj = CreateGlobalAccess(typeKind, typeName, bitsize, dbNumber, accessedArea, address, modifier, isByteBool);

            // The object may come from the pool, so check that its type, width and bit size match
            // what was stored before returning it.
            CompareOperandAttributesThrowExceptionOnError(identObj, typeKind, operandWidth, bitsize);

            return identObj;
        }

        /// <summary>
        /// Caches an IIdent.
        /// </summary>
        /// <param name="globalAccessToCache">The globalAccess to cache.</param>
        /// <returns>The created and cached global access.</returns>
        private IGlobalAccess CacheGlobalAccess(IGlobalAccess globalAccessToCache)
        {
            if (globalAccessToCache == null)
            {
                throw new ArgumentNullException("globalAccessToCache");
            }

            IGlobalAccess outputGlobalAccess = CreateGlobalAccess(globalAccessToCache.Type.TypeClass, globalAccessToCache.Type.Name, globalAccessToCache.BitSize, globalAccessToCache.DBNumber, globalAccessToCache.AccessedArea, globalAccessToCache.AbsOffset, globalAccessToCache.AccessModifier, globalAccessToCache.IsByteBool);

            // Binary coding and content are both checked. A cached object that differs from the
            // original in either way must not replace it.
            CompareBinaryCoding(globalAccessToCache, outputGlobalAccess);

            if (!HasSameContent(globalAccessToCache, outputGlobalAccess))
            {
                throw new DebugBlockIdentCacheException("Caching the IGlobalAccess was not successfull.");
            }

            return outputGlobalAccess;
        }

        /// <summary>
        /// The cast throws if identToCache is not an IGlobalAccess.
        /// </summary>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            //refIdOfCachedIdent has no meaning for IGlobalAccess
            return this.CacheGlobalAccess((IGlobalAccess)identToCache);
        }

        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            // A null argument stays null after the cast, so the result is false rather than an
            // exception.
            return this.HasSameContent((IGlobalAccess)ident1, (IGlobalAccess)ident2);
        }

        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            //identsToWrite has no meaning for IGlobalAccess
            this.WriteIdentXml(writer, refId, (IGlobalAccess)ident);
        }

        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            return this.ReadIdentXmlInternal(reader, out refId);
        }
    }

    #endregion Internal
}
