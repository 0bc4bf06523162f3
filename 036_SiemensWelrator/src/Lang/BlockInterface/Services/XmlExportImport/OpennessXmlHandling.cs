using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// XML Reading and Writing Handling specifically for Openness
    /// </summary>
    public sealed class OpennessXmlHandling : BaseXmlHandling
    {
        /// <summary>
        /// Singleton access
        /// </summary>
        public static readonly OpennessXmlHandling Instance = new OpennessXmlHandling();

        /// <summary>
        /// Checks the xml data for schema validation --> the are Schema and Content checks,
        /// and separates the different exceptions, including the NonRecoverableOpennessXmlException 
        /// For all other situations a RecoverableOpennessXmlException will be thrown
        /// </summary>
        /// <param name="reader">The xml reader to check</param>
        /// <param name="validateOnly">Flag if only to validate or check</param>
        /// <returns>
        /// NonRecoverableImportError: In case some of the content/schema tests resulted in exactly the same error as remembered from last check (it's the same message + position in the file).
        /// </returns>
        public static SchemaCheckValidationResult CheckSchema(XmlReader reader, bool validateOnly = false)
        {
            // Both overloads delegate to the singleton, so validation uses whatever
            // SchemaInformation the last call to CreateSchemaInformation or DetermineSchemaVersion
            // left on that instance.
            return Instance.CheckSchemaCore(reader, validateOnly);
        }

        /// <summary>
        /// Checks the xml data for schema validation --> the are Schema and Content checks,
        /// and separates the different exceptions, including the NonRecoverableOpennessXmlException 
        /// For all other situations a RecoverableOpennessXmlException will be thrown
        /// </summary>
        /// <param name="doc">The xml doc to check</param>
        /// <param name="validateOnly">Flag if only to validate or check</param>
        /// <returns>
        /// NonRecoverableImportError: In case the same error (with same position in file) occurs twice
        /// </returns>
        public static SchemaCheckValidationResult CheckSchema(XPathDocument doc, bool validateOnly = false)
        {
            return Instance.CheckSchemaCore(doc, validateOnly);
        }

        /// <summary>
        /// Creates the appropriate Openness SchemaSet
        /// </summary>
        /// <returns>The appropriate schema set for Openness XML Read and Write</returns>
        protected override XmlSchemaSet CreateSchemaSet()
        {
            // The schema set resolves its includes through this handler, which loads them via
            // GetSchemaStream from the embedded resources of the IBlock assembly.
            XmlSchemaSet result = new XmlSchemaSet { XmlResolver = this };
            result.Add(Instance.SchemaInformation.Step7OpennessIecplNamespace, Instance.SchemaInformation.URN_Step7Openness);
            return result;
        }

        /// <summary>
        /// Get  the first valid SchemaInformation.Step7OpennessIecplNamespace  that is supported
        /// </summary>
        public override string RootNamespace
        {
            get
            {
                // If no version has been read from a file yet, the maximal supported version is
                // assumed so the namespace is never taken from a null SchemaInformation.
                if (Instance.SchemaInformation == null)
                {
                    DetermineSchemaVersion();
                }
                return Instance.SchemaInformation.Step7OpennessIecplNamespace;
            }
        }

        /// <summary>
        /// In Case the First Nodes Namespace is different to the regarded one, 
        /// </summary>
        /// <param name="nsUri"></param>
        protected override void OnRootNamespaceError(string nsUri)
        {
            // A namespace mismatch is reported as recoverable, and the message shows both the
            // expected and the actual namespace.
            throw new RecoverableException("Expected the namespace of first element to be " + RootNamespace + "." + Environment.NewLine +
                                            "but was " + nsUri);
        }

        /// <summary>
        /// Called when the Schema Reader detects any errors -> creates a new String out of it
        /// </summary>
        /// <param name="name">Name of the class</param>
        /// <param name="args">Param which contains the information</param>
        /// <param name="sb">The string builder that collects the different errors</param>
        protected override void OnValidationError(string name, ValidationEventArgs args, StringBuilder sb)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }
            // This assumes args.Exception is set; the line and position from it let repeated
            // errors at the same place in the file be recognised as the same error.
            sb.Append(CreateErrorMessage(name, args.Message, args.Exception.LineNumber, args.Exception.LinePosition));
        }

        /// <summary>
        /// Reads the Xml Namespace from the XmlReader and uses this namespace for checking the schema version.
        /// </summary>
        /// <param name="reader">The XmlReader</param>
        public static void ReadUsedSchemaVersion(XmlReader reader)
        {
            // The root element's namespace carries the schema version, so reading it here fixes
            // the version used for all later checks.
            string schemaVersion = Instance.ReadRootNamespaceDeclaration(reader);
            CreateSchemaInformation(schemaVersion);
        }

        /// <summary>
        /// Creates the schema information for the version given in the namespace
        /// </summary>
        /// <param name="namespace">Used XML-Namespace to determine the version</param>
        public static void CreateSchemaInformation(string @namespace)
        {
            // The format check must run first: the parsing below relies on a trailing "/v"
            // followed by digits.
            CheckNamespaceString(@namespace);

            // Substring skips the slash and the "v", so for ".../Interface/v3" this parses 3. A
            // number larger than ushort can hold makes ushort.Parse throw instead of producing
            // this exception.
            int versionNumberIndex = @namespace.LastIndexOf('/');
            SchemaVersion validVersion = (SchemaVersion)ushort.Parse(@namespace.Substring(versionNumberIndex + 2), System.Globalization.NumberStyles.Integer);

            // Versions above the supported maximum are rejected as recoverable, and
            // SchemaInformation is left unchanged.
            if (validVersion > SchemaInformation.MaximalSupportedVersion)
            {
                throw new RecoverableOpennessXmlException("MsgAldeDorValidationFailed", "not supported namespace version:", @namespace);
            }

            Instance.SchemaInformation = new OpennessSchemaInformation(validVersion);
        }

        /// <summary>
        /// Throws Exceptions if the namespace doesnt suit our expectations
        /// </summary>
        /// <param name="namespace"></param>
        private static void CheckNamespaceString(string @namespace)
        {
            if (@namespace.IsNullOrEmpty())
            {
                throw new RecoverableOpennessXmlException("MsgAldeDorValidationFailed", "namespace not found in xml file", "");
            }

            // The version must start with 1-9, so "v0" and "v01" are rejected. The dots are
            // unescaped and the match ignores case, so the host part is matched loosely.
            string pattern = @"^http\://www.plc-schemas.example/automation/Openness/SW/Interface/v[1-9][0-9]*$";
            MatchCollection match = Regex.Matches(@namespace, pattern,RegexOptions.IgnoreCase);
            if (match.Count != 1 || !match[0].Success)
            {
                throw new RecoverableOpennessXmlException("MsgAldeDorValidationFailed", "wrong format of namespace version:", @namespace);
            }
        }

        /// <summary>
        /// Sets the schema information to the maximal supported version
        /// </summary>
        public static void DetermineSchemaVersion()
        {
            // This overwrites any version previously read from a file.
            Instance.SchemaInformation = new OpennessSchemaInformation(SchemaInformation.MaximalSupportedVersion);
        }

        /// <summary>
        /// Namespace mapping 
        /// </summary>
        protected override IDictionary<string, string> NamespaceMapping
        {
            get { return Instance.SchemaInformation.NamespaceMapping; }
        }

        /// <summary>
        /// AttributeListEntry handling for Entities and Boolean
        /// </summary>
        protected override IDictionary<string, string> EntityMapping
        {
            get { return Instance.SchemaInformation.EntityMapping; }
        }

        /// <summary>
        /// The SchemaNamespace Entry representing a schemaversion
        /// </summary>
        public static string Step7OpennessIecplNamespace
        {
            get
            {
                // This forwards to the instance property, so reading it may also set the version
                // to the maximum.
                return Instance.RootNamespace;
            }
        }

        /// <summary>
        /// Specific Schema Path
        /// </summary>
        /// <param name="resourceName">Resource name of the wanted resource that contains the schema</param>
        /// <returns>Stream access to the resource containing the schema</returns>
        protected override Stream GetSchemaStream(string resourceName)
        {
            Stream resourceStream = typeof(IBlock).Assembly.GetManifestResourceStream(resourceName);
            if (resourceStream == null)
            {
                // A missing embedded schema is a build or packaging fault, so it is thrown as
                // FileNotFoundException and not as an import error.
                throw new FileNotFoundException("Failed to find Schema: " + resourceName);
            }
            return resourceStream;
        }
    }
}
