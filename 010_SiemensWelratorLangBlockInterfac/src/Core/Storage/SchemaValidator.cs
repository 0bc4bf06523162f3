using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	/// <summary>
	/// Base class for XSD validation; any warning or error aborts the run with an exception.
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal abstract class SchemaValidator
    {
        protected XmlSchemaSet m_SchemaSet;
        private XmlReaderSettings m_InstanceReaderSettings;

        /// <summary>
        /// Validates the specified XML stream.
        /// </summary>
        /// <param name="xmlStream">The XML stream.</param>
        public void Validate(Stream xmlStream)
        {
            using (var reader = XmlReader.Create(xmlStream, m_InstanceReaderSettings))
            // Reading to the end is what drives validation; the first problem throws from the
            // callback.
            while (reader.Read())
            {
                //do nothing - the validator callback is called automatically
                //errors are thrown as exceptions from there
            }
        }
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected void Initialize()
        {
            m_SchemaSet = new XmlSchemaSet();
            m_InstanceReaderSettings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
            m_InstanceReaderSettings.ValidationType = ValidationType.Schema;
            m_InstanceReaderSettings.Schemas = m_SchemaSet;
            // Warnings are reported as well, so they also throw and stop validation.
            m_InstanceReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            m_InstanceReaderSettings.ValidationEventHandler += InstanceValidatorCallback;
            // Must run last, because the reader settings hold the same schema set that
            // BuildSchemaSet fills.
            BuildSchemaSet();
        }

        /// <summary>
        /// Override this method when filling the schemaset.
        /// </summary>
        protected abstract void BuildSchemaSet();

        private static void InstanceValidatorCallback(object sender, ValidationEventArgs args)
        {
            throw new XmlSchemaValidationException("Schema instance invalid: " + args.Message);
        }

        protected static void SchemaValidatorCallback(object sender, ValidationEventArgs args)
        {
            throw new XmlSchemaValidationException("Schema invalid: " + args.Message);
        }
    }
}
