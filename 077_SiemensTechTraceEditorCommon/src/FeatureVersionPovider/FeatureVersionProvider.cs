/*
 * Decides whether features and GUI property adapters are available for the current project
 * version. The first access to Instance loads an embedded XML resource and validates it against an
 * embedded schema. It then maps each feature id and adapter name to the version that lists it. The
 * two Check methods compare that version with the current one, which is 14.0 until
 * SetCurrentProjectVersion changes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Schema;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Xml;

namespace Siemens.TechTrace.Editor.Common.FeatureVersionPovider
{
    public class FeatureVersionProvider
    {
        /// <summary>
        /// These are manifest resource names in the executing assembly, not file paths.
        /// </summary>
        private const string XmlFileName = @"Siemens.TechTrace.Editor.Common.FeatureVersionPovider.FeatureVersions.xml";
        private const string SchemaName = @"Siemens.TechTrace.Editor.Common.FeatureVersionPovider.FeatureVersions.xsd";

        private static FeatureVersionProvider m_Instance;
        /// <summary>
        /// The instance is created on first use. If the constructor throws, m_Instance stays null
        /// and the next access tries again.
        /// </summary>
        public static FeatureVersionProvider Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new FeatureVersionProvider(SchemaName, XmlFileName);
                return m_Instance;
            }
        }

        private Version m_CurrentVersion;
        private readonly IDictionary<string, Version> m_AdapterVersions;
        private readonly IDictionary<int, Version> m_FeatureVersions;

        private FeatureVersionProvider(string schemaName, string xmlFileName)
        {
            // This starting version applies until SetCurrentProjectVersion is called.
            m_CurrentVersion = new Version(14, 0);

            XmlSchema xmlSchema;
            // A missing resource makes GetManifestResourceStream return null, which makes the
            // StreamReader constructor throw.
            using (var sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaName)))
                xmlSchema = XmlSchema.Read(sr,
                    (o, e) => { throw new ArgumentException(e.Message, e.Exception); });

            var xmlSchemaSet = new XmlSchemaSet();
            xmlSchemaSet.Add(xmlSchema);

            XDocument xmlDoc;
            using (var sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(xmlFileName)))
                xmlDoc = SecureXDocument.Load(sr);

            // Validation errors are thrown as ArgumentException, so the maps are only filled from
            // a document that passes the schema.
            xmlDoc.Validate(xmlSchemaSet, (o, e) => { throw new ArgumentException(e.Message, e.Exception); });

            m_FeatureVersions = new PEDictionary<int, Version>();
            m_AdapterVersions = new PEDictionary<string, Version>();
            // Every feature and adapter is tagged with the VersionMajor.VersionMinor of the
            // Version element that contains it.
            foreach (var versionElem in xmlDoc.Root.Elements("Version"))
            {
                var verMaj = int.Parse(versionElem.Attribute("VersionMajor").Value);
                var verMin = int.Parse(versionElem.Attribute("VersionMinor").Value);
                var version = new Version(verMaj, verMin);

                foreach (var featureElem in versionElem.Elements("Feature"))
                {
                    var featureId = int.Parse(featureElem.Attribute("Id").Value);
                    m_FeatureVersions.Add(featureId, version);

                    // Each Feature needs a GuiPropertyAdapters child element. Otherwise Element
                    // returns null and the Elements call on it throws.
                    foreach (var propertyElem in featureElem.Element("GuiPropertyAdapters").Elements("Property"))
                        m_AdapterVersions.Add(propertyElem.Value, version);
                }
            }
        }

        /// <summary>
        /// This replaces the version that both Check methods compare against. Null is not checked
        /// here.
        /// </summary>
        public void SetCurrentProjectVersion(Version version)
        {
            m_CurrentVersion = version;
        }

        /// <summary>
        /// A feature is blocked only when it is listed with a newer version than the current one.
        /// For example, 15.0 against 14.0 gives false, an equal version gives true, and an unknown
        /// id gives true.
        /// </summary>
        public bool CheckFeature(int featureId)
        {
            Version featureVersion;
            if (m_FeatureVersions.TryGetValue(featureId, out featureVersion) && featureVersion > m_CurrentVersion)
                return false;
            return true;
        }

        /// <summary>
        /// Works the same way for adapters: an unlisted full name is allowed, and a listed one is
        /// allowed only if its version is not newer than the current version.
        /// </summary>
        public bool CheckPropertyAdapter(string fullName)
        {
            Version featureVersion;
            if (m_AdapterVersions.TryGetValue(fullName, out featureVersion) && featureVersion > m_CurrentVersion)
                return false;
            return true;
        }
    }
}
