using System;
using System.Globalization;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.XmlUtilities;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    ///     Provides basic elements which are used by the IdentHelper classes.
    /// </summary>
    internal class IdentHelperBase
    {
        #region Private constants 

        private const string xmlRefId = "RefId";
        private const string xmlOperandType = "Type";
        private const string xmlOperandTypeName = "TypeName";
        private const string xmlOperandTypeNumber = "TypeNumber";
        private const string xmlOperandWidth = "Width";
        private const string xmlOperandBitSize = "BitSize";
        private const string xmlName = "Name";

        #endregion

        #region Private data members

        // Automationinterfaces
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentDepository m_IdentDepository;
        private readonly IWorkingContext m_WorkingContext;

        // Fldiagrameditor Specific Objects
        private readonly IDebugBlockIdentCacheForIdentHelper m_DebugBlockIdentCache;

        #endregion

        #region Constructors

        public IdentHelperBase(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            // All four dependencies are checked before anything is assigned. A null argument
            // therefore fails construction before the resolver is called.
            if (debugBlockIdentCache == null)
            {
                throw new ArgumentNullException("debugBlockIdentCache");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (identDepository == null)
            {
                throw new ArgumentNullException("identDepository");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            m_IdentManager = identManager;
            m_IdentDepository = identDepository;
            m_WorkingContext = workingContext;
            m_DebugBlockIdentCache = debugBlockIdentCache;
            // The IdentInfo is created once per helper, through the working context's resolver,
            // and kept for the helper's lifetime.
            IdentInfo = m_WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo();
        }

        #endregion

        #region Properties

        #region generic properties

        protected IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        protected IIdentDepository IdentDepository
        {
            get { return m_IdentDepository; }
        }

        protected IDebugBlockIdentCacheForIdentHelper DebugBlockIdentCache
        {
            get { return m_DebugBlockIdentCache; }
        }

        protected IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion

        #region specific Properties

        protected IIdentInfo IdentInfo { get; private set; }

        #endregion

        #endregion

        #region virtual methods

        /// <summary>
        ///     Gets the ident name for an ident.
        ///     The virtual method can be overriden in the derived class.
        /// </summary>
        /// <param name="ident">The ident whose name is requested.</param>
        /// <returns>The name of the ident.</returns>
        protected virtual string GetNameForIdent(IIdent ident)
        {
            // The name always comes from ident.Name here. Derived classes override this to supply
            // a different name for writing.
            string operationName = null;

            if (operationName == null)
            {
                operationName = ident.Name;
            }

            return operationName;
        }
        #endregion
        #region Methods

        /// <summary>
        ///     Compares the binary coding of 2 idents.
        /// </summary>
        /// <param name="ident">The <see cref="IIdent" /> the content is contained in.</param>
        /// <param name="cachedIdent">The cached <see cref="IIdent" />.</param>
        protected void CompareBinaryCoding(IIdent ident, IIdent cachedIdent)
        {
            // The comparison is handed to the cache, which decides how a mismatch is reported.
            DebugBlockIdentCache.CompareBinaryCoding(ident, cachedIdent);
        }


        /// <summary>
        ///     Writes the ident name. This method is used from derived classes.
        /// </summary>
        /// <param name="writer">The writer </param>
        /// <param name="ident">The <see cref="IIdent" />  of the Operation  to write.</param>
        protected void WriteIdentName(XmlWriter writer, IIdent ident)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            // The name goes through EncodeName before it is written, and ReadIdentName decodes it
            // again. This lets names that are not valid in XML survive the round trip.
            writer.WriteAttributeString(xmlName,
                Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert.Instance.EncodeName(GetNameForIdent(ident)));
        }

        /// <summary>
        ///     Reads the Ident name..This method is used from derived classes.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The name of the Ident.</returns>
        protected string ReadIdentName(XmlReader reader)
        {

            if (reader == null)
                throw new ArgumentNullException("reader");

            string name = reader.GetAttribute(xmlName);
            // A missing Name attribute returns null. An empty one returns the empty string. Only
            // non-empty values are decoded.
            if (!String.IsNullOrEmpty(name))
                name = System.Xml.XmlConvert.DecodeName(name);

            return name;
        }

        /// <summary>
        ///     Determines whether the specified SoftwareType objects have same content. 
        /// </summary>
        internal bool HasSameContentOperandSoftwareType(ISplSwType operandSoftwareType1, ISplSwType operandSoftwareType2)
        {
            // Two Pointer types, or two Any types, count as the same content from TypeClass alone.
            // Their Rid and Name are not looked at.
            if (operandSoftwareType1.TypeClass == operandSoftwareType2.TypeClass &&
                operandSoftwareType1.TypeClass == TypeClass.Pointer)
            {
                return true;
            }
            if (operandSoftwareType1.TypeClass == operandSoftwareType2.TypeClass &&
                operandSoftwareType1.TypeClass == TypeClass.Any)
            {
                return true;
            }
            // All other types must agree on Rid, TypeClass and Name. The name check ignores case
            // and uses the invariant culture, so "Int" and "INT" match.
            if (operandSoftwareType1.Rid != operandSoftwareType2.Rid ||
                operandSoftwareType1.TypeClass != operandSoftwareType2.TypeClass ||
                String.Compare(operandSoftwareType1.Name, operandSoftwareType2.Name, true, CultureInfo.InvariantCulture) != 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        ///     Writes the ref id into the specified writer.
        ///     This method is used from derived classes.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="refId">The reference id of the cached Operation.</param>
        protected void WriteIdentXmlRefId(XmlWriter writer, int refId)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // The ref id is stored as decimal text so that ReadIdentXmlRefId can parse it back
            // with Int32.Parse.
            writer.WriteAttributeString(xmlRefId, refId.ToString());
        }

        /// <summary>
        ///     Reads the reference id out from the xml and returns it.
        ///     This method is used from derived classes.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The Reference Id of the cached Ident.</returns>
        protected int ReadIdentXmlRefId(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // A missing RefId passes null to Int32.Parse, which throws. Non-numeric text also
            // throws. No fallback value is returned.
            return Int32.Parse(reader.GetAttribute(xmlRefId));
        }

        /// <summary>
        ///     Writes the operands attributes.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="operand">The operand which attributes to write.</param>
        protected void WriteOperandAttributes(XmlWriter xmlWriter, IOperand operand)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            // The type class is written as its enum name, because that is the text
            // ReadOperandAttributes hands to OperandTypeParser. The attributes are read back by
            // name, so their order in the element does not matter.
            xmlWriter.WriteAttributeString(xmlOperandType, operand.Type.TypeClass.ToString());
            xmlWriter.WriteAttributeString(xmlOperandTypeName,
                                           Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert.Instance.EncodeName(operand.Type.Name));
            xmlWriter.WriteAttributeString(xmlOperandTypeNumber, operand.Type.Rid.ToString());
            xmlWriter.WriteAttributeString(xmlOperandBitSize, operand.BitSize.ToString());
            xmlWriter.WriteAttributeString(xmlOperandWidth, operand.Width.ToString());
        }

        /// <summary>
        ///     Reads the operand attribute  from the Xml.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="type">The operands type.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="typeNumber">The type number.</param>
        /// <param name="width">The operands width..</param>
        /// <param name="bitSize">Size of the bit.</param>
        /// <returns>True if all required attributes could be read; otherwise false.</returns>
        protected bool ReadOperandAttributes(XmlReader xmlReader, out TypeClass type, out string typeName, out int typeNumber, out OperandWidth width, out UInt32 bitSize)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            type = TypeClass.Undefined;
            typeName = null;
            // These values are what the caller sees in every out parameter not yet read when the
            // method returns false. For example, a missing TypeNumber leaves typeNumber at
            // int.MaxValue, width at Unknown and bitSize at UInt32.MaxValue.
            typeNumber = int.MaxValue;
            width = OperandWidth.Unknown;
            bitSize = UInt32.MaxValue;

            string readAttribute = xmlReader.GetAttribute(xmlOperandType);

            if (String.IsNullOrEmpty(readAttribute))
            {
                return false;
            }

            // A Type value that the parser does not recognise ends the read with false. Type stays
            // Undefined.
            TypeClass? optionalType = OperandTypeParser.ParseOperandType(readAttribute);
            if (optionalType != null)
                type = optionalType.Value;
            else
                return false;

            readAttribute = xmlReader.GetAttribute(xmlOperandTypeName);

            // TypeName is optional. If it is absent, typeName stays null and the method can still
            // return true. An empty value is decoded rather than rejected.
            if (readAttribute != null)
            {
                typeName = System.Xml.XmlConvert.DecodeName(readAttribute);
            }

            readAttribute = xmlReader.GetAttribute(xmlOperandTypeNumber);
            // A missing or empty TypeNumber gives false. So does text that is not a valid Int32.
            if (String.IsNullOrEmpty(readAttribute))
            {
                return false;
            }

            if (!Int32.TryParse(readAttribute, out typeNumber))
            {
                return false;
            }

            readAttribute = xmlReader.GetAttribute(xmlOperandWidth);
            if (String.IsNullOrEmpty(readAttribute))
            {
                return false;
            }
            // Width is parsed ignoring case. Enum.Parse also accepts numeric text. Text that is
            // neither a member name nor a number makes it throw instead of returning false.
            width = (OperandWidth)Enum.Parse(typeof(OperandWidth), readAttribute, true);

            readAttribute = xmlReader.GetAttribute(xmlOperandBitSize);
            if (String.IsNullOrEmpty(readAttribute))
            {
                return false;
            }
            // Negative or out-of-range bit sizes fail TryParse and give false.
            if (!UInt32.TryParse(readAttribute, out bitSize))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Compares the operand attributes.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="width">The width.</param>
        /// <param name="bitSize">Size of the bit.</param>
        /// <param name="operand">The operand.</param>
        protected bool CompareOperandAttributes(TypeClass type, OperandWidth width, UInt32 bitSize, IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }


            // Only type class, width and bit size are compared. The type name and type number that
            // ReadOperandAttributes returns play no part here.
            if (operand.Type.TypeClass != type ||
                operand.Width != width ||
                operand.BitSize != bitSize)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Compares the operand attributes throw exception on error.
        /// </summary>
        /// <param name="operand">The operand.</param>
        /// <param name="type">The type.</param>
        /// <param name="width">The width.</param>
        /// <param name="bitSize">Size of the bit.</param>
        /// <exception cref="DebugBlockIdentCacheException">"The operand attributes don't match."</exception>
        protected void CompareOperandAttributesThrowExceptionOnError(IOperand operand, TypeClass type, OperandWidth width, uint bitSize)
        {
            // A null operand reaches CompareOperandAttributes and leads to an
            // ArgumentNullException, not a DebugBlockIdentCacheException.
            if (!CompareOperandAttributes(type, width, bitSize, operand))
            {
                // The message lists the expected values first and then the operand's actual
                // values, in the same order: type, width, bit size. It ends with the operand's
                // runtime type to help trace which operand kind differed.
                throw new DebugBlockIdentCacheException(string.Format("The operand attributes don't match. Expected: {0}, {1}, {2} But was: {3}, {4}, {5} Object type: {6}",
                    type.ToString(), width.ToString(), bitSize.ToString(), operand.Type.TypeClass.ToString(),
                    operand.Width.ToString(), operand.BitSize.ToString(), operand.GetType().ToString()));
            }
        }


        #endregion
    }
}
