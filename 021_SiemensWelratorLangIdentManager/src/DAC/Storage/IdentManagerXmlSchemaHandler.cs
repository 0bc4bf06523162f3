/*
 * Validates XML strings against XSD schemas, loaded either from resources embedded in this
 * assembly or from a file under the platform root directory. Each public Check method picks a
 * schema and an expected root namespace, then calls ValidateXmlAgainst. That method loads the
 * text, rejects a missing root or a wrong root namespace, and collects schema errors through
 * ValidationCallBack into a shared static list. The list is cleared at the start of each
 * validation and copied into the returned ValidationResult, and when throwOnError is set a failed
 * result becomes an IdentStorageManagerException listing the messages.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
	internal static class IdentManagerXmlSchemaHandler
    {
		#region embedded schemas

        internal const string IdentContainerPayloadSchemaResource = "Siemens.Welrator.Lang.IdentManager.DAC.Storage.Schemas.ICPayload.xsd";
		internal const string IdentContainerPayloadSchemaNamespace = "http://schemas.siemens.com/Welrator/ES/14/IdentManager/ICPayload.xsd";
		internal const string IdentContainerFilcMetaPayloadSchemaResource = "Siemens.Welrator.Lang.IdentManager.DAC.Storage.Schemas.ICFilcMetaPayload.xsd";
		internal const string IdentContainerFilcMetaPayloadSchemaNamespace = "http://schemas.siemens.com/Welrator/ES/14/IdentManager/ICFilcMetaPayload.xsd";
        internal const string IdentPartSchemaResourceV14 = "Siemens.Welrator.Lang.IdentManager.DAC.Storage.Schemas.V14.IdentXmlPart.xsd";
        internal const string IdentPartSchemaResourceV15 = "Siemens.Welrator.Lang.IdentManager.DAC.Storage.Schemas.V15.IdentXmlPart.xsd";
		internal const string IdentPartSchemaNamespace = "http://schemas.siemens.com/Welrator/ES/14/IdentManager/IdentXmlPart.xsd";
        
        internal const string ExternalXmlSchemaResourceV14 = "Schema\\IdentManager\\V14\\IdentImportExport.xsd";
        internal const string ExternalXmlSchemaResourceV15 = "Schema\\IdentManager\\V15\\IdentImportExport.xsd";
        internal const string ExternalXmlSchemaNamespace = "http://www.siemens.com/automation/2010/IECPL";
        #endregion //embedded schemas
        
		#region Validation
        /// <summary>
        /// Shared by every validation call: ValidateXmlAgainst clears it first and copies it at the
        /// end, so messages from one call do not carry into the next result.
        /// </summary>
        private static readonly IList<string> m_SchemaValidationErrors = new List<string>(); 
		/// <summary>
		/// Records the message of each schema problem reported during validation and does not
		/// throw, so validation goes on past the first problem and every message is collected.
		/// </summary>
		private static void ValidationCallBack(object sender, ValidationEventArgs e)
		{
			m_SchemaValidationErrors.Add(e.Message);
		}

		/// <summary>
		/// isV14 selects between the two embedded ident part schemas, but both are checked against
		/// the same expected root namespace.
		/// </summary>
		public static bool CheckIdentPartXml(string xml, bool isV14, bool throwOnError)
		{
            XmlSchema xmlSchema =
                GetXmlSchemaFromEmbeddedResource(isV14 ? IdentPartSchemaResourceV14 : IdentPartSchemaResourceV15);
			ValidationResult result = ValidateXmlAgainst(xml, xmlSchema, IdentPartSchemaNamespace);

			if (throwOnError && !result.Success)
			{
				throw new IdentStorageManagerException("invalid xml: " + string.Join(", ", result.ValidationMessages));
			}

			return result.Success;
		}

        public static bool CheckIdentContainerPayloadXml(string xml, bool throwOnError = false)
		{
			XmlSchema xmlSchema = GetXmlSchemaFromEmbeddedResource(IdentContainerPayloadSchemaResource);
			ValidationResult result = ValidateXmlAgainst(xml, xmlSchema, IdentContainerPayloadSchemaNamespace);

			if (throwOnError && !result.Success)
			{
				throw new IdentStorageManagerException("invalid xml: " + string.Join(", ", result.ValidationMessages));
			}

			return result.Success;
		}

        /// <summary>
        /// A null or empty payload counts as valid and returns before any schema is loaded.
        /// </summary>
        public static bool CheckIdentContainerFilcMetaPayloadXml(string xml, bool throwOnError = false)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return true;
			}

			XmlSchema xmlSchema = GetXmlSchemaFromEmbeddedResource(IdentContainerFilcMetaPayloadSchemaResource);
			ValidationResult result = ValidateXmlAgainst(xml, xmlSchema, IdentContainerFilcMetaPayloadSchemaNamespace);

			if (throwOnError && !result.Success)
			{
				throw new IdentStorageManagerException("invalid xml: " + string.Join(", ", result.ValidationMessages));
			}

			return result.Success;
        }

        public static bool CheckIdentExternalXML(string xml, Version version, bool throwOnError)
        {
            string schemaResource;

            // Only versions at or above V15_00 have a schema here; any lower version throws,
            // whatever throwOnError says.
            if (version >= Siemens.Welrator.PlcLanguages.BlockLogic.ProjectVersionConstants.V15_00)
            {
                schemaResource = ExternalXmlSchemaResourceV15;
            }
            else
            {
                throw new IdentStorageManagerException($"Ident version {version} not supported for schema check.");
            }

            // The external schema is read from disk relative to PlatformEnvironment.RootDirectory,
            // for example the root directory joined with
            // Schema\IdentManager\V15\IdentImportExport.xsd.
            XmlSchema xmlSchema = GetXmlSchemaWithFilePath(Path.Combine(PlatformEnvironment.RootDirectory, schemaResource));
            ValidationResult result = ValidateXmlAgainst(xml, xmlSchema, ExternalXmlSchemaNamespace);

			if (throwOnError && !result.Success)
			{
				throw new IdentStorageManagerException("invalid xml: " + string.Join(", ", result.ValidationMessages));
			}

			return result.Success;
        }

        private static XmlSchema GetXmlSchemaWithFilePath(string xsdFilePath)
        {
            XmlTextReader reader = SecureXmlTextReader.Create(xsdFilePath);
            if (reader == null)
            {
                throw new IdentStorageManagerException("failed to load xsd");
            }
            
            // The using statement disposes the reader after reading; with a null validation
            // handler, XmlSchema.Read raises errors in the schema itself as exceptions.
            using (reader) return XmlSchema.Read(reader, null);
        }

        private static XmlSchema GetXmlSchemaFromEmbeddedResource(string schemaEmbeddedResource)
        {
            // Resources are looked up in the assembly that defines IdentXmlPart, so the resource
            // name must match exactly, including its namespace prefix.
            Stream xsdStream = 
				typeof(IdentXmlPart).Assembly.GetManifestResourceStream(schemaEmbeddedResource);

			if (xsdStream == null)
			{
				throw new IdentStorageManagerException("failed to load xsd");
			}
			
			using (xsdStream) return XmlSchema.Read(xsdStream, null);
        }

        internal sealed class ValidationResult
        {
            public ValidationResult()
            {
                ValidationMessages = new List<string>();
            }

            public bool Success { get; set; }

            public List<string> ValidationMessages { get; set; }
            
            /// <summary>
            /// Shared instance returned for a missing root or a namespace mismatch; its message
            /// list is empty, so a thrown exception then reads only "invalid xml: ".
            /// </summary>
            public static readonly ValidationResult Failed = new ValidationResult(){Success = false};
        }

        private static ValidationResult ValidateXmlAgainst(string xml, XmlSchema schema, string expectedNamespace)
		{
			m_SchemaValidationErrors.Clear();
			
			SecureXmlDocument xmlDoc = new SecureXmlDocument();
			// The schema must be in the document's Schemas set before Validate is called, since
			// Validate checks only against that set.
			xmlDoc.Schemas.Add(schema);
			xmlDoc.LoadXml(xml);

			if (xmlDoc.DocumentElement == null)
			{
                return ValidationResult.Failed;
			}

			// A root in any other namespace fails without running schema validation, for example a
			// payload document passed to the ident part check.
			if (xmlDoc.DocumentElement.NamespaceURI != expectedNamespace)
			{
                return ValidationResult.Failed;
			}

			xmlDoc.Validate(ValidationCallBack);

			// Success is true only when the callback recorded nothing; the messages are copied
			// into a new list so this result keeps them after the next call clears the shared
			// list.
			return new ValidationResult(){
                Success = m_SchemaValidationErrors.Count == 0,
                ValidationMessages = new List<string>(m_SchemaValidationErrors)
            };
        }
		#endregion //Validation
	}
}
