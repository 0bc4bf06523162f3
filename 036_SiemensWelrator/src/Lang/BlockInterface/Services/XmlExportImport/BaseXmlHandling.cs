using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Reading and checking of XML against the schemas of one dialect: a derived class names the schema set, the root
    /// namespace and the namespace prefixes, and loads the schemas (this class resolves their includes through it).
    /// </summary>
    public abstract class BaseXmlHandling : XmlResolver, IXmlNamespaceResolver
    {
        /// <summary>
        /// The errors of the last failed check, to tell an error that comes again from a new one.
        /// </summary>
        private string m_LastErrors;

        /// <summary>
        /// The schema version in use.
        /// </summary>
        public SchemaInformation SchemaInformation { get; protected set; }

        /// <summary>
        /// The namespace the root element must have.
        /// </summary>
        public abstract string RootNamespace { get; }

        protected abstract XmlSchemaSet CreateSchemaSet();

        protected abstract void OnRootNamespaceError(string nsUri);

        protected abstract void OnValidationError(string name, ValidationEventArgs args, StringBuilder sb);

        /// <summary>
        /// Prefix to namespace, for XPath queries over the dialect.
        /// </summary>
        protected abstract IDictionary<string, string> NamespaceMapping { get; }

        protected abstract IDictionary<string, string> EntityMapping { get; }

        protected abstract Stream GetSchemaStream(string resourceName);

        /// <summary>
        /// Checks the XML against the schemas. With validateOnly the result tells the outcome; else a failure throws:
        /// a NonRecoverableOpennessXmlException when the errors are the same as at the last failed check (the same
        /// messages at the same positions), a RecoverableOpennessXmlException otherwise.
        /// </summary>
        protected SchemaCheckValidationResult CheckSchemaCore(XmlReader reader, bool validateOnly)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            var errors = new StringBuilder();
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, Schemas = CreateSchemaSet() };
            settings.ValidationEventHandler += (sender, args) => OnValidationError(GetType().Name, args, errors);
            using (XmlReader validatingReader = XmlReader.Create(reader, settings))
            {
                bool rootChecked = false;
                while (validatingReader.Read())
                {
                    if (!rootChecked && validatingReader.NodeType == XmlNodeType.Element)
                    {
                        rootChecked = true;
                        if (validatingReader.NamespaceURI != RootNamespace)
                        {
                            OnRootNamespaceError(validatingReader.NamespaceURI);
                        }
                    }
                }
            }
            return GetResult(errors.ToString(), validateOnly);
        }

        /// <summary>
        /// Checks a loaded document, like CheckSchemaCore(XmlReader, bool).
        /// </summary>
        protected SchemaCheckValidationResult CheckSchemaCore(XPathDocument doc, bool validateOnly)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            using (XmlReader reader = doc.CreateNavigator().ReadSubtree())
            {
                return CheckSchemaCore(reader, validateOnly);
            }
        }

        private SchemaCheckValidationResult GetResult(string errors, bool validateOnly)
        {
            if (errors.Length == 0)
            {
                m_LastErrors = null;
                return new SchemaCheckValidationResult(true, string.Empty);
            }
            bool repeated = errors == m_LastErrors;
            m_LastErrors = errors;
            if (validateOnly)
            {
                return new SchemaCheckValidationResult(false, errors);
            }
            if (repeated)
            {
                throw new NonRecoverableOpennessXmlException(errors);
            }
            throw new RecoverableOpennessXmlException("MsgAldeDorValidationFailed", errors);
        }

        /// <summary>
        /// Moves the reader to the root element and gives its namespace.
        /// </summary>
        protected string ReadRootNamespaceDeclaration(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            return reader.MoveToContent() == XmlNodeType.Element ? reader.NamespaceURI : string.Empty;
        }

        /// <summary>
        /// One line of the error text: "name: message (line l, position p)".
        /// </summary>
        protected static string CreateErrorMessage(string name, string message, int lineNumber, int linePosition)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1} (line {2}, position {3})", name, message, lineNumber, linePosition) + Environment.NewLine;
        }

        #region XmlResolver

        public override ICredentials Credentials
        {
            set { }
        }

        /// <summary>
        /// A schema or an include is loaded through GetSchemaStream by its name.
        /// </summary>
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            if (absoluteUri == null)
            {
                throw new ArgumentNullException(nameof(absoluteUri));
            }
            string name = absoluteUri.IsAbsoluteUri && absoluteUri.IsFile ? Path.GetFileName(absoluteUri.LocalPath) : absoluteUri.OriginalString;
            return GetSchemaStream(name);
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            return new Uri(relativeUri, UriKind.RelativeOrAbsolute);
        }

        #endregion

        #region IXmlNamespaceResolver

        public IDictionary<string, string> GetNamespacesInScope(XmlNamespaceScope scope)
        {
            return new Dictionary<string, string>(NamespaceMapping);
        }

        public string LookupNamespace(string prefix)
        {
            return NamespaceMapping.TryGetValue(prefix, out string nsUri) ? nsUri : null;
        }

        public string LookupPrefix(string namespaceName)
        {
            return NamespaceMapping.FirstOrDefault(entry => entry.Value == namespaceName).Key;
        }

        #endregion
    }
}
