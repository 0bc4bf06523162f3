using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using S7Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    /// Handles idents of opened data blocks for the debug-information cache, identified only by
    /// block type and block number.
    /// </summary>
    internal class AufDBBlockHelper : IdentHelperBase, IIdentHelper
    {
        #region Public section

        #region Constructor

        public AufDBBlockHelper(IIdentManager identManager, IIdentDepository identDepository, 
            IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
            :base(identManager, identDepository,workingContext, debugBlockIdentCache)
        {
        }

        #endregion // Constructor
       

        #endregion // Public section

        #region Internal section

        #region Convert Ident to xml or xml to Ident

        #region xmlElement, xmlBlockType, xmlBlockNumber

        public const string xmlElement = "AufDBBlock";
        public const string xmlBlockType = "BlockType";
        public const string xmlBlockNumber = "BlockNumber";

        #endregion // xmlElement, xmlBlockType, xmlBlockNumber

        #region Methods

        private IAufDBBlock CreateAufDBBlock(int blockNumber, BlockClass blockType)
        {
            // The depository takes the type first and the number second, the reverse of this
            // method's parameters.
            return (IAufDBBlock)IdentDepository.DepositDbBlock(blockType, blockNumber);
        }

        private void WriteIdentXml(XmlWriter writer, int refId, IAufDBBlock aufDBBlock)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (aufDBBlock == null)
            {
                throw new ArgumentNullException("aufDBBlock");
            }
            writer.WriteStartElement(xmlElement);
            WriteIdentXmlRefId(writer, refId);
            WriteOperandAttributes(writer, aufDBBlock);
            // BlockType is written as its enum name so that Enum.Parse can read it back.
            writer.WriteAttributeString(xmlBlockType, aufDBBlock.BlockType.ToString());
            writer.WriteAttributeString(xmlBlockNumber, aufDBBlock.Number.ToString());
            writer.WriteEndElement();
        }

        private IAufDBBlock ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            IAufDBBlock aufDBBlock;
            refId = ReadIdentXmlRefId(reader);
            TypeClass typeClass;
            string typeDescription;
            int dbModelNumber;
            OperandWidth operandWidth;
            uint memoryOffset;
            // Operand attributes are read before the block is created and checked against it
            // afterwards, so a file whose stored operand data no longer matches the deposited
            // block fails here.
            ReadOperandAttributes(reader, out typeClass, out typeDescription, out dbModelNumber, out operandWidth, out memoryOffset);
            // int.Parse throws if the BlockNumber attribute is missing or not a number, so a
            // malformed element stops the read.
            int blockNumber = int.Parse(reader.GetAttribute(xmlBlockNumber));
            // Enum.Parse ignores case here, so any casing of the enum name written by
            // BlockType.ToString() reads back as the same BlockClass.
            BlockClass blockType = (BlockClass)Enum.Parse(typeof(BlockClass), reader.GetAttribute(xmlBlockType), true);
            aufDBBlock = CreateAufDBBlock(blockNumber, blockType);
            // Only type class, operand width and memory offset are checked; the type description
            // and DB model number are read but not compared.
            CompareOperandAttributesThrowExceptionOnError(aufDBBlock, typeClass, operandWidth, memoryOffset);
            return aufDBBlock;
        }

        #endregion // Methods

        #endregion //  Convert Ident to xml or xml to Ident

        #region Cache idents

        /// <summary>
        /// Caches an instance of IAufDBBlock.
        /// </summary>
        /// <param name="aufDBBlockToCache">IAufDBBlock to be cached.</param>
        /// <returns>The same instance or an equal one in the cache.</returns>
        /// <exception cref="DebugBlockIdentCacheException">Thrown if the aufDBBlockToCache was corrupted.</exception>
        /// <exception cref="ArgumentNullException">Thrown if aufDBBlockToCache is null.</exception>
        private IAufDBBlock CacheAufDBBlock(IAufDBBlock aufDBBlockToCache)
        {
            if (aufDBBlockToCache == null)
            {
                throw new ArgumentNullException("aufDBBlockToCache");
            }
            // The cached instance comes from the depository, looked up by number and type, not
            // from the passed block itself.
            IAufDBBlock cachedAufDBBlock = CreateAufDBBlock(aufDBBlockToCache.Number, aufDBBlockToCache.BlockType);
            // A mismatch in type or number means the deposited block differs from the one to
            // cache, which is treated as corruption.
            if (!(HasSameContent(aufDBBlockToCache, cachedAufDBBlock)))
            {
                throw new DebugBlockIdentCacheException("Caching the IAufDBBlock was not successfull.");
            }
            return cachedAufDBBlock;
        }

        /// <summary>
        /// Checks if content of aufDBBlock1 and aufDBBlock2 have same content
        /// </summary>
        /// <returns>True if aufDBBlock1 and aufDBBlock2 have same content, false otherwise.</returns>
        private bool HasSameContent(IAufDBBlock aufDBBlock1, IAufDBBlock aufDBBlock2)
        {
            // Exactly one null gives false; both null counts as equal.
            if (aufDBBlock1 == null ^ aufDBBlock2 == null)
            {
                return false;
            }
            if (aufDBBlock1 == null && aufDBBlock2 == null)
            {
                return true;
            }
            // Only block type and number are compared; operand attributes do not take part.
            if (aufDBBlock1.BlockType != aufDBBlock2.BlockType)
            {
                return false;
            }
            if (aufDBBlock1.Number != aufDBBlock2.Number)
            {
                return false;
            }
            return true;
        }

        #endregion // Cache idents

        #endregion // Internal section       

        #region IIdentHelper Members

        /// <summary>
        /// Tries to cache the ident.
        /// </summary>
        /// <param name="identToCache">Ident to cache.</param>
        /// <returns>The cached instance or the same instance.</returns>
        /// <exception cref="DebugBlockIdentCacheException">Thrown if the identToCache was corrupted.</exception>
        /// <exception cref="ArgumentNullException">Thrown if identToCache is null.</exception>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            // The cast throws InvalidCastException if the ident is not an IAufDBBlock.
            return CacheAufDBBlock((IAufDBBlock)identToCache);
        }

        /// <summary>
        /// Compares content of both idents.
        /// </summary>
        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            // Null idents pass the casts and are handled by the typed overload.
            return HasSameContent((IAufDBBlock)ident1, (IAufDBBlock)ident2);
        }

        /// <summary>
        /// Converts single ident to the xml.
        /// </summary>
        /// <param name="identsToWrite">List of all the idents to write to xml. </param>
        /// <param name="writer">xml writer. </param>
        /// <param name="refId">unique Id for this ident. </param>
        /// <param name="ident">ident to convert to xml. </param>
        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            WriteIdentXml(writer, refId, (IAufDBBlock)ident);
        }

        /// <summary>
        /// Converts xml to ident.
        /// </summary>
        /// <param name="reader">xml reader. </param>
        /// <param name="refId">Unique Id that could be referenced by another object. </param>
        /// <returns>ident. </returns>
        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            return ReadIdentXmlInternal(reader, out refId);
        }

      

        #endregion // IIdentHelper Members
    }

}
