/*
 * Caches, compares and round-trips virtual resource idents to XML for the debug block ident cache,
 * and builds readable debug names for native idents. Caching and reading both end in
 * CreateVirtualIdent, which deposits a fresh resource in the ident depository from only type, bit
 * size, location and number. Writing emits one VirtualIdent element whose attributes
 * ReadIdentXmlInternal parses back in the same order: ref id, operand attributes, own attributes,
 * then the name. The public IIdent members only cast to IVirtualResource and forward to the
 * private workers.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Siemens.Welrator.Lang.API.TypeSystem;
    using Siemens.Welrator.Lang.API.TypeSystem.Services;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    using MC7Location = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;

    /// <summary>
    /// Ident helper for IVirtualResource idents; every IIdent passed to its public members is cast
    /// to IVirtualResource, so an ident of any other type throws InvalidCastException.
    /// </summary>
    internal class VirtualIdentHelper : IdentHelperBase, IIdentHelper
    {
        /// <summary>
        /// Element name shared by writing and reading; changing it makes existing XML unreadable by
        /// this helper.
        /// </summary>
        public const string xmlElement = "VirtualIdent";

        /// <summary>
        /// Attribute names on the VirtualIdent element; each must match between
        /// WriteIdentXmlInternal and ReadIdentXmlInternal.
        /// </summary>
        private const string xmlStackStorageType = "StackStorageType";
        private const string xmlLocation = "Location";
        private const string xmlScope = "Scope";
        private const string xmlNumber = "Number";

        public VirtualIdentHelper(
            IIdentManager identManager,
            IIdentDepository identDepository,
            Siemens.Automation.Basics.IWorkingContext workingContext,
            IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {
        }

        /// <summary>
        /// Returns null for any ident that is not an INativeIdent. Otherwise the base name joins
        /// scope, location and number, and some combinations get a fixed suffix. Example: scope
        /// NativeMC7, location PrimaryAccumulator, number 1 gives
        /// "NativeIdent_NativeMC7_PrimaryAccumulator_1_RLO".
        /// </summary>
        protected override string GetNameForIdent(IIdent ident)
        {
            string realName = null;
            if (ident is INativeIdent)
            {
                var nativeIdent = (INativeIdent)ident;
                realName = string.Format("NativeIdent_{0}_{1}_{2}", nativeIdent.Scope, nativeIdent.Location, nativeIdent.Number);
                if (nativeIdent.Scope == OperandScope.NativeMC7)
                {
                    if (nativeIdent.Location == MC7Location.PrimaryAccumulator)
                    {
                        var deterministicNameAlternatives = new string[] { "NFL", "RLO", "STA", "OR", "OS", "OV", "A0", "A1", "BR" };
                        // Only numbers 0 to 8 index the nine-entry table; any other number keeps
                        // the base name without a suffix.
                        if (nativeIdent.Number >= 0 && nativeIdent.Number < deterministicNameAlternatives.Length)
                        {
                            realName = realName + "_" + deterministicNameAlternatives[(int)nativeIdent.Number];
                        }
                    }
                    else if (nativeIdent.Location == MC7Location.Accumulator)
                    {
                        // Only numbers 2 and 3 get a suffix here; any other accumulator number
                        // keeps the plain base name.
                        if (nativeIdent.Number == 2)
                        {
                            realName = realName + "_" + "ACCU1";
                        }
                        else if (nativeIdent.Number == 3)
                        {
                            realName = realName + "_" + "ACCU2";
                        }
                    }
                }
                else if (nativeIdent.Scope == OperandScope.DataBlock || nativeIdent.Scope == OperandScope.DataBlockName)
                {
                    // Numbers 0 and 1 map to DB1 and DB2 for both data block scopes; other numbers
                    // get no suffix.
                    if (nativeIdent.Number == 0)
                    {
                        realName = realName + "_" + "DB1";
                    }
                    else if (nativeIdent.Number == 1)
                    {
                        realName = realName + "_" + "DB2";
                    }
                }
            }

            return realName;
        }

        private IVirtualResource CreateVirtualIdent(
            ISplSwType operandSwType, uint bitSize,
            MC7Location location, uint number)
        {
            // Every resource is deposited with widest member bit size 0, the block interface area and
            // no member container. Only type, location, bit size and number come from the caller.
            return this.IdentDepository.DepositVirtualResource(
                operandSwType,
                location,
                bitSize,
                0,
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.BlockInterface,
                null,
                number: number);
        }

        /// <summary>
        /// Two resources count as equal when software type, bit size and number match; location and
        /// scope are not compared. A null on either side gives false rather than throwing.
        /// </summary>
        private bool HasSameContentInternal(IVirtualResource virtualResource1, IVirtualResource virtualResource2)
        {
            var result = true;

            if (virtualResource1 == null || virtualResource2 == null)
            {
                result = false;
            }
            else if (!HasSameContentOperandSoftwareType(virtualResource1.Type, virtualResource2.Type))
            {
                result = false;
            }
            else if (virtualResource1.BitSize != virtualResource2.BitSize)
            {
                result = false;
            }
            else if (virtualResource1.Number != virtualResource2.Number)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Both arguments are checked before the start element is written, so a failed check leaves
        /// nothing half written.
        /// </summary>
        private void WriteIdentXmlInternal(XmlWriter writer, int refId, IVirtualResource virtualResource)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (virtualResource == null)
            {
                throw new ArgumentNullException("virtualResource");
            }

            writer.WriteStartElement(xmlElement);

            WriteIdentXmlRefId(writer, refId);
            WriteOperandAttributes(writer, virtualResource);

            // The stack storage type is always written as Default, stored by the name of the
            // serialization enum member.
            writer.WriteAttributeString(xmlStackStorageType, SerializationHelper.Get(LocalStackStorageType.Default).ToString());
            writer.WriteAttributeString(xmlLocation, virtualResource.Location.ToString());
            writer.WriteAttributeString(xmlScope, virtualResource.Scope.ToString());
            writer.WriteAttributeString(xmlNumber, virtualResource.Number.ToString());

            // All attributes are written before the name because an XmlWriter rejects attribute
            // writes once element content has begun.
            WriteIdentName(writer, virtualResource);

            writer.WriteEndElement(); // VirtualIdent
        }

        /// <summary>
        /// The reader must be on a VirtualIdent element, since every GetAttribute call reads the
        /// current element. Enum.Parse throws when the location, scope or stack storage attribute
        /// is missing or holds an unknown name.
        /// </summary>
        private IVirtualResource ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            IVirtualResource result = null;
            refId = this.ReadIdentXmlRefId(reader);

            TypeClass operandTypeClass;
            string operandTypeName;
            int operandNumberOfArrayDims;
            OperandWidth operandWidth;
            uint operandBitSize;
            ReadOperandAttributes(
                reader, out operandTypeClass, out operandTypeName,
                out operandNumberOfArrayDims, out operandWidth, out operandBitSize);

            var operandSwType = SplTypes.GetCompatibilityWrapperFactory().CreateType(
                operandTypeClass, (UInt32)operandNumberOfArrayDims, operandTypeName);

            var stackStorageType = SerializationHelper.Get(
                (LocalStackStorageTypeForSerialization)Enum.Parse(
                    typeof(LocalStackStorageTypeForSerialization),
                    reader.GetAttribute(xmlStackStorageType)));
            var location = (MC7Location)Enum.Parse(
                typeof(MC7Location), reader.GetAttribute(xmlLocation));
            var scope = (OperandScope)Enum.Parse(
                typeof(OperandScope), reader.GetAttribute(xmlScope));
            // Number parsing: a missing or blank attribute keeps the default 1, "7" gives 7, and a
            // text that does not parse as uint, such as "abc" or "-1", gives 0.
            uint number = 1;
            var numberString = reader.GetAttribute(xmlNumber);
            if (!string.IsNullOrWhiteSpace(numberString) && !uint.TryParse(numberString, out number))
            {
                number = 0;
            }

            // The resource is deposited before ReadIdentName advances the reader, then checked
            // against the type class, width and bit size read from the XML.
            result = this.CreateVirtualIdent(operandSwType, operandBitSize, location, number);
            ReadIdentName(reader);

            CompareOperandAttributesThrowExceptionOnError(
                result, operandTypeClass, operandWidth, operandBitSize);

            return result;
        }

        /// <summary>
        /// Deposits a new resource copying type, bit size, location and number, then verifies it
        /// with HasSameContentInternal; a mismatch in type, bit size or number throws
        /// DebugBlockIdentCacheException instead of returning a differing ident.
        /// </summary>
        private IVirtualResource CacheVirtualResourceIdent(IVirtualResource nativeIdentToCache)
        {
            if (nativeIdentToCache == null)
            {
                throw new ArgumentNullException("nativeIdentToCache");
            }

            var virtualResourceToCache = CreateVirtualIdent(
                nativeIdentToCache.Type, nativeIdentToCache.BitSize,
                nativeIdentToCache.Location, nativeIdentToCache.Number);

            if (!HasSameContentInternal(nativeIdentToCache, virtualResourceToCache))
            {
                throw new DebugBlockIdentCacheException(
                    "Caching the IVirtualIdent was not successfull.");
            }

            return virtualResourceToCache;
        }

        /// <summary>
        /// A null identToCache survives the cast and reaches the ArgumentNullException in
        /// CacheVirtualResourceIdent.
        /// </summary>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            return this.CacheVirtualResourceIdent((IVirtualResource)identToCache);
        }

        /// <summary>
        /// Null idents pass the casts and yield false; a non-null ident of another type throws
        /// InvalidCastException.
        /// </summary>
        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            return this.HasSameContentInternal((IVirtualResource)ident1, (IVirtualResource)ident2);
        }

        public void WriteIdentXml(
            IList<KeyValuePair<int, IIdent>> identsToWrite,
            XmlWriter writer, int refId, IIdent ident)
        {
            this.WriteIdentXmlInternal(writer, refId, (IVirtualResource)ident);
        }

        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            return this.ReadIdentXmlInternal(reader, out refId);
        }

        /// <summary>
        /// Stored by member name through ToString and Enum.Parse, so renaming a member breaks
        /// reading XML that was already written; the byte values stay fixed at 0, 1 and 2.
        /// </summary>
        private enum LocalStackStorageTypeForSerialization : byte
        {
            /// <summary>
            /// Local stack storage type is done via default configuration variable
            /// </summary>
            Default = 0,

            /// <summary>
            /// Local stack storage type is done per block call.
            /// This means the complete temporary memory of the called block is saved on lstack.
            /// </summary>
            Standard = 1, 

            /// <summary>
            /// Local stack storage type is done per variable.
            /// This means only the temporary memory of the called block (which is really needed) is saved on lstack.
            /// </summary>
            Optimized = 2,
        }

        /// <summary>
        /// Converts both ways between the public LocalStackStorageType and the private
        /// serialization enum, so the stored names belong to this class alone.
        /// </summary>
        private static class SerializationHelper
        {
            /// <summary>
            /// Maps each known value to its counterpart; any value outside Default, Optimized and
            /// Standard throws NotImplementedException.
            /// </summary>
            public static LocalStackStorageTypeForSerialization Get(LocalStackStorageType localStackStorageType)
            {
                switch (localStackStorageType)
                {
                    case LocalStackStorageType.Default:
                        return LocalStackStorageTypeForSerialization.Default;
                    case LocalStackStorageType.Optimized:
                        return LocalStackStorageTypeForSerialization.Optimized;
                    case LocalStackStorageType.Standard:
                        return LocalStackStorageTypeForSerialization.Standard;
                    default:
                        throw new NotImplementedException("Unknown value: " + localStackStorageType);
                }
            }

            /// <summary>
            /// Inverse of the mapping above; a value read from XML that names no mapped member
            /// throws NotImplementedException.
            /// </summary>
            public static LocalStackStorageType Get(LocalStackStorageTypeForSerialization localStackStorageType)
            {
                switch (localStackStorageType)
                {
                    case LocalStackStorageTypeForSerialization.Default:
                        return LocalStackStorageType.Default;
                    case LocalStackStorageTypeForSerialization.Optimized:
                        return LocalStackStorageType.Optimized;
                    case LocalStackStorageTypeForSerialization.Standard:
                        return LocalStackStorageType.Standard;
                    default:
                        throw new NotImplementedException("Unknown value: " + localStackStorageType);
                }
            }
        }
    }
}
