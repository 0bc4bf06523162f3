using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    // ================================================================
    /// <summary>
    /// This class reads an Address object during V14 
    /// ident storage access in an xml format.
    /// </summary>
    // ================================================================
    internal class AddressStorageXmlReader_V14 : ConstantXmlStorageReader_V14
    {
        /// <summary>
        /// AddressStorageXmlReader_V14 constructor
        /// </summary>
        protected AddressStorageXmlReader_V14()
            :base()
        {

        }

        /// <summary>
        /// This method loads a given IDENT data (temp) from 
        /// external ident storage through the given xml 
        /// reader.
        /// </summary>
        /// <param name="requirements">Interface holding all required services and data for a load operation</param>
        /// <returns>An Address object</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Fix required objects
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);

            // Each load step reads from the same reader in turn, so the order of ident, operand,
            // constant and address data must match the element order in the stored XML.
            TempOperandData tempOperandData = LoadTempOperandData(requirements.XmlReader, tempIdentData);

            TempConstantData tempConstantData = LoadTempConstantData(requirements.XmlReader, tempOperandData, requirements.ParseConstants);

            return new Address(LoadTempAddressData(requirements.XmlReader, tempConstantData));
        }

        /// <summary>
        /// This method loads a given IDENT data (temp) from 
        /// external ident storage through the given xml 
        /// reader.
        /// </summary>
        /// <param name="reader">The underlying file xml reader</param>
        /// <param name="tempConstantData">Constant data (temp)</param>
        /// <returns>An address data (temp)</returns>
        protected TempAddressData LoadTempAddressData(XmlReader reader,
                                                         TempConstantData tempConstantData)
        {
            // The address element must follow the constant data directly; any other element means
            // the stored layout does not match.
            if (reader.Name != "AD")
            {
                // We're not on AD. bail
                throw new IdentStorageManagerException("AddressData: reader not on AD element");
            }

            int ssrId;
            // A missing SSRID attribute gives null, which TryParse rejects as well as non-numeric
            // text, so both throw.
            if (!Int32.TryParse(reader["SSRID"],
                                out ssrId))
            {
                throw new IdentStorageManagerException("Address: SSRID not valid.");
            }

            // Moves the reader past the address element so the next reader starts on the following
            // element.
            ReadToNextElement(reader);

            return new TempAddressData(ssrId, tempConstantData);
        }

        /// <summary>
        /// Static Instance of V14 address storage xml reader
        /// </summary>
        public static readonly AddressStorageXmlReader_V14 Instance = new AddressStorageXmlReader_V14();
    }
}
