/*
 * Hands out one XML schema validator per storage version and caches it for reuse. On the first
 * request for a version, a StorageSchemaValidator is built. Its constructor runs the base
 * Initialize, which configures the reader settings and then calls back into BuildSchemaSet.
 * BuildSchemaSet loads the embedded XSD resources mapped to that version, adds them to the shared
 * schema set and compiles it.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.PLInternal.ResourceManager;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Schema;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    [ExcludeFromCodeCoverage]
    internal static class SchemaValidatorFactory
    {
        /// <summary>
        /// XML schemas for versions in historical order.
        /// </summary>
        internal static class V11_01
        {
            /// <summary>
            /// This is the manifest resource name prefix under which the XSD files are embedded,
            /// not a version number; Values appends ".Values.xsd" to it.
            /// </summary>
            internal const string Version = "Siemens.Simatic.Lang.BlockInterface.Core.Storage.Data.Schemas";
            internal const string Values = Version + ".Values.xsd";          
        }

        /// <summary>
        /// The cache is keyed by storage version, so the schemas for a version are read and
        /// compiled only once.
        /// </summary>
        private static readonly IDictionary<StorageVersion, StorageSchemaValidator> s_Validators = new PEDictionary<StorageVersion, StorageSchemaValidator>();

        /// <summary>
        /// Gets the storage validator for the given version.
        /// </summary>
        /// <param name="sv">The storage version.</param>
        public static SchemaValidator GetStorageValidator(StorageVersion sv)
        {
            StorageSchemaValidator validator;
            // If construction throws, for an unknown version or a missing resource, nothing is
            // added to the cache, and the next call tries again.
            if (!s_Validators.TryGetValue(sv, out validator))
            {
                validator = new StorageSchemaValidator(sv);
                s_Validators.Add(sv, validator);
            }
            return validator;
        }

        private sealed class StorageSchemaValidator : SchemaValidator
        {            
            private readonly StorageVersion m_Version;

            /// <summary>
            /// Initializes a new instance of the <see cref="StorageSchemaValidator"/> class.
            /// </summary>
            /// <param name="version">The version.</param>
            public StorageSchemaValidator(StorageVersion version)
            {
                // This assignment must come before Initialize, because Initialize calls
                // BuildSchemaSet, which switches on m_Version.
                m_Version = version;
                Initialize();
            }

            /// <summary>
            /// Override this method when filling the schema set.
            /// </summary>
            protected override void BuildSchemaSet()
            {
                // Definition of XML schemas for old versions
                string[] schemaFiles;
                // V11_01 is the only version mapped to schema files; every other value throws.
                switch (m_Version)
                {
                    case StorageVersion.V11_01:
                        schemaFiles = new string[] { V11_01.Values };
                        break;
                    default:
                        throw new BlockInterfaceException("Version unknown: " + m_Version);
                }
                foreach (var schemaFile in schemaFiles)
                {
                    using (var schemaStream = GetType().Assembly.GetManifestResourceStream(schemaFile))
                    {
                    if (schemaStream == null)
                    {                        
                        throw new BlockInterfaceException("Did not find schema: " + schemaFile);
                    }
                    // Errors found while reading the schema itself go to SchemaValidatorCallback,
                    // which throws XmlSchemaValidationException.
                    var schema = XmlSchema.Read(schemaStream, SchemaValidatorCallback);
                    m_SchemaSet.Add(schema);
                    }
                }
                // Compiling after every file has been added lets references between the schemas
                // resolve before any document is validated.
                m_SchemaSet.Compile();
            }
        }
    }
}
