/*
 * Reads the operand layer of an ident from XML storage through protected helpers that
 * ident-specific readers call. Both variants need the reader on an OD element. Each reads the data
 * type reference and bit size, builds TempOperandData around the ident data loaded before, and
 * moves the reader on to the element for the caller's own layer. V14 rebuilds the type from a name
 * in the T attribute, while V15 reads a TD child through an IImTypeStringSerializer.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class OperandXmlStorageReader_V14 : IdentXmlStorageReader_V14
    {
        #region Construction

        /// <summary>
        ///     Constructs XML DA writer.
        /// </summary>
        protected OperandXmlStorageReader_V14()
        {
        }

        #endregion Construction

        #region Private functions

        /// <summary>
        ///     Loads all temporary data fand opeand.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="tempIdentData">Temporary ident data.</param>
        protected TempOperandData LoadTempOperandData(XmlReader reader, TempIdentData tempIdentData)
        {
            // The ident layer must already have been read so that the reader sits on OD; any other
            // element throws.
            if (reader.Name != "OD")
            {
                throw new IdentStorageManagerException("Operand: reader not on Operand element");
            }

            // The indexer yields null when T is absent; the name goes to a software type first and
            // then to an IImType.
            string typeName = reader["T"];
            // The writers leave DTR out when the reference is zero, so this attribute can be
            // missing.
            int dataTypeRef = reader.ParseIntAttribute("DTR", isSigned:false);
            uint bitSize = reader.ParseUIntAttribute("S");

            var result
                = new TempOperandData(ImTypeFactory.CreateImTypeFromOperandSoftwareType(OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(typeName)), dataTypeRef, bitSize, tempIdentData);

            // Moves past OD to the derived ident's element, which the caller's next loader checks
            // by name.
            ReadToNextElement(reader); // Ident extension
            return result;
        }

        #endregion Private functions
    }

    internal class OperandXmlStorageReader_V15 : IdentXmlStorageReader_V15
    {
        #region Construction

        /// <summary>
        ///     Constructs XML DA writer.
        /// </summary>
        protected OperandXmlStorageReader_V15()
        {
        }

        #endregion Construction

        #region Private functions

        /// <summary>
        ///     Loads all temporary data fand opeand.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="tempIdentData">Temporary ident data.</param>
        protected TempOperandData LoadTempOperandData(XmlReader reader, TempIdentData tempIdentData, IImTypeStringSerializer imTypeStringSerializer)
        {
            // The ident layer must already have been read so that the reader sits on OD; any other
            // element throws.
            if (reader.Name != "OD")
            {
                throw new IdentStorageManagerException("Operand: reader not on Operand element");
            }

            int dataTypeRef = reader.ParseIntAttribute("DTR", isSigned: false);
            uint bitSize = reader.ParseUIntAttribute("S");

            // The type is read before ReadToNextElement because it sits in a TD child of OD.
            var result = new TempOperandData(LoadTempOperandData_TypeData(reader, imTypeStringSerializer), dataTypeRef, bitSize, tempIdentData);

            ReadToNextElement(reader); // Ident extension
            return result;
        }

        private IImType LoadTempOperandData_TypeData(XmlReader reader, IImTypeStringSerializer imTypeStringSerializer)
        {
            // Steps from the OD start tag to the next node, which must be the TD element the V15
            // writer nests inside OD.
            reader.Read();
            if (reader.Name != "TD")
            {
                throw new IdentStorageManagerException("Operand: reader not on TypeData element");
            }

            // TDF carries the type data format and T the type value, matching the two strings the
            // V15 writer stores from the serializer.
            ImTypeSerializerData imTypeSerializerData = new ImTypeSerializerData(reader["TDF"],
                                                                                 reader["T"]);

            IImType imType = imTypeStringSerializer.Deserialize(imTypeSerializerData);

            // Steps off the TD element, which the writer leaves without content.
            reader.Read();
            return imType;
        }

        #endregion Private functions

    }
}
