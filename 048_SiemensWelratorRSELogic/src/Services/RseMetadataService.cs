/*
 * Loads four sets of RSE metadata from XML files and caches them: alarm categories keyed by alarm
 * id, alarm text templates, send-and-acknowledge templates, and placeholder mappings keyed by
 * name. Each file is opened through an IRseMetaFileAccess taken from the service provider, so Init
 * must run before any property is read. The first property read that finds its field null runs one
 * load pass that fills all four fields. Every file shares one reflection importer and one
 * serializer factory.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmCategories;
using Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates;
using Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.PlaceHolderMappings;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Welrator.Rse.Logic.Services
{
    public class RseMetaDataService : IRseMetaDataService
    {
        /// <summary>
        /// Set only by Init; LoadRseMeta dereferences it outside its try block, so reading a
        /// property before Init throws NullReferenceException.
        /// </summary>
        private IServiceProvider m_ServiceProvider;

        private IDictionary<string, IPlaceholderMapping> m_Placeholders;
        public IDictionary<string, IPlaceholderMapping> Placeholders
        {
            get
            {
                // Null is the only trigger for loading. One load fills every field, so reading one
                // property also caches the other three.
                if (m_Placeholders == null)
                {
                    LoadRseMeta();
                }
                return m_Placeholders;
            }
        }

        private IDictionary<int, IAlarmCategory> m_AlarmCategories;
        public IDictionary<int, IAlarmCategory> AlarmCategories
        {
            get
            {
                if (m_AlarmCategories == null)
                {
                    LoadRseMeta();
                }
                return m_AlarmCategories;
            }
        }

        private IList<IAlarmDataTemplateDefaults> m_AlarmTextTemplates;
        public IList<IAlarmDataTemplateDefaults> AlarmTextTemplates
        {
            get
            {
                if (m_AlarmTextTemplates == null)
                {
                    LoadRseMeta();
                }
                return m_AlarmTextTemplates;
            }
        }

        private IList<IAlarmDataTemplateDefaults> m_AlarmSendAndAckTemplates;
        public IList<IAlarmDataTemplateDefaults> AlarmSendAndAckTemplates
        {
            get
            {
                if (m_AlarmSendAndAckTemplates == null)
                {
                    LoadRseMeta();
                }
                return m_AlarmSendAndAckTemplates;
            }
        }

        public void Init(IServiceProvider serviceProvider)
        {
            m_ServiceProvider = serviceProvider;
        }

        private void LoadRseMeta()
        {
            // Resolved on each load pass. If the provider returns null, Deserialize yields default
            // for every file and all four collections end up empty.
            IRseMetaFileAccess fileAccess = (IRseMetaFileAccess)(m_ServiceProvider.GetService(typeof(IRseMetaFileAccess)));
            try
            {
                XmlReflectionImporter xmlReflectionImporter = new XmlReflectionImporter();
                XmlSerializerFactory factory = new XmlSerializerFactory();
                AlarmCategories alarmCategories = Deserialize<AlarmCategories>("Simatic-Rse-AlarmCategories.xml", xmlReflectionImporter, factory, fileAccess);
                // Created before the null check so that a missing or unreadable file still leaves
                // an empty dictionary rather than null.
                m_AlarmCategories = new Dictionary<int, IAlarmCategory>();
                if (alarmCategories != null)
                {
                    foreach (var alarmCategory in alarmCategories.AlarmCategory)
                    {
                        // A duplicate AlarmId makes Add throw ArgumentException, which none of the
                        // catch blocks handle. It reaches the caller after the finally block has
                        // filled the unset fields.
                        m_AlarmCategories.Add(alarmCategory.AlarmId, alarmCategory);
                    }
                    alarmCategories = null;
                }

                BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplates alarmTemplates = Deserialize<BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplates>("Simatic-Rse-AlarmTextTemplates.xml", xmlReflectionImporter, factory, fileAccess);
                if (alarmTemplates != null)
                {
                    // The List constructor copies the deserialized entries into a list the service
                    // owns.
                    m_AlarmTextTemplates = new List<IAlarmDataTemplateDefaults>(alarmTemplates.AlarmTextTemplate);
                    alarmTemplates = null;
                }
                else
                {
                    m_AlarmTextTemplates = new List<IAlarmDataTemplateDefaults>();
                }

                // The send-and-acknowledge file is read with the same AlarmTextTemplates type, so
                // both files share one XML shape.
                alarmTemplates = Deserialize<BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplates>("Simatic-Rse-AlarmSendAndAckTemplates.xml", xmlReflectionImporter, factory, fileAccess);
                if (alarmTemplates != null)
                {
                    m_AlarmSendAndAckTemplates = new List<IAlarmDataTemplateDefaults>(alarmTemplates.AlarmTextTemplate);
                    alarmTemplates = null;
                }
                else
                {
                    m_AlarmSendAndAckTemplates = new List<IAlarmDataTemplateDefaults>();
                }

                PlaceholderMappings placeholderMappings = Deserialize<PlaceholderMappings>("Simatic-Rse-PlaceholderMappings.xml", xmlReflectionImporter, factory, fileAccess);
                m_Placeholders = new Dictionary<string, IPlaceholderMapping>();
                if (placeholderMappings != null)
                {
                    foreach (var placeholderMapping in placeholderMappings.PlaceholderMapping)
                    {
                        // Keyed by the mapping's name, so the duplicate-key rule described for
                        // alarm ids applies here as well.
                        m_Placeholders.Add(placeholderMapping.name, placeholderMapping);
                    }
                    placeholderMappings = null;
                }
                xmlReflectionImporter = null;
                factory = null;
                fileAccess = null;
            }
            catch (FileNotFoundException e)
            {
                // Each handled failure goes to RseHelper.Assert with the exception message, and
                // loading stops at that file. Collections already filled keep their data, and
                // later ones become empty in the finally block. The file and directory exceptions
                // derive from IOException, so they must be caught before it.
                RseHelper.Assert(false, e.Message);
            }
            catch (DirectoryNotFoundException e)
            {
                RseHelper.Assert(false, e.Message);
            }
            catch (IOException e)
            {
                RseHelper.Assert(false, e.Message);
            }
            catch (System.InvalidOperationException e)
            {
                // XmlSerializer.Deserialize reports malformed or unexpected XML as
                // InvalidOperationException.
                RseHelper.Assert(false, e.Message);
            }
            finally
            {
                // Runs whether the load succeeds or fails, so no property ever returns null once
                // loading has entered the try block. It also means failed files are not retried on
                // later reads.
                if (m_Placeholders == null)
                {
                    m_Placeholders = new Dictionary<string, IPlaceholderMapping>();
                }
                if (m_AlarmCategories == null)
                {
                    m_AlarmCategories = new Dictionary<int, IAlarmCategory>();
                }
                if (m_AlarmTextTemplates == null)
                {
                    m_AlarmTextTemplates = new List<IAlarmDataTemplateDefaults>();
                }
                if (m_AlarmSendAndAckTemplates == null)
                {
                    m_AlarmSendAndAckTemplates = new List<IAlarmDataTemplateDefaults>();
                }
            }
        }

        /// <summary>
        /// The function deserializes the RSE meta file specified by the filename parameter.
        /// The default value will be returned if the meta file couldn't be opened or no serializer was available.
        /// </summary>
        private T1 Deserialize<T1>(string filename, XmlReflectionImporter importer, XmlSerializerFactory factory, IRseMetaFileAccess metaAccess)
        {
            T1 retVal = default(T1);
            if ((null != metaAccess) && (null != factory) && (null != importer))
            {
                // A null stream from Open means the file is unavailable, and the method returns
                // default without throwing.
                Stream fileStream = metaAccess.Open(filename);
                if (null == fileStream)
                {
                    return retVal;
                }

                try
                {
                    // The XmlReader reads through a StreamReader over the opened stream, using
                    // settings from SecureXmlReaderSettings.CreateXmlReaderSettings.
                    using (XmlReader reader = XmlReader.Create(new StreamReader(fileStream), SecureXmlReaderSettings.CreateXmlReaderSettings()))
                    {
                        // A null serializer leaves retVal at default, so the caller sees the same
                        // result as for a missing file.
                        XmlSerializer serializer = GetXmlSerializer(typeof(T1), importer, factory);
                        if (null != serializer)
                        {
                            retVal = (T1)(serializer.Deserialize(reader));
                        }
                        reader.Close();
                    }
                }
                finally
                {
                    // Closes the stream even when deserialization throws. The exception itself
                    // still propagates to the catch blocks in LoadRseMeta.
                    fileStream.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a new importer and factory on every call and checks nothing for null, unlike the
        /// private overload, which reuses the caller's instances.
        /// </summary>
        public static XmlSerializer GetXmlSerializer(Type type)
        {
            var xmlReflectionImporter = new XmlReflectionImporter();
            var factory = new XmlSerializerFactory();
            var typeMapping = xmlReflectionImporter.ImportTypeMapping(type);
            return factory.CreateSerializer(typeMapping);
        }

        private static XmlSerializer GetXmlSerializer(Type type, XmlReflectionImporter importer, XmlSerializerFactory factory)
        {
            XmlSerializer retVal = null;
            XmlTypeMapping typeMapping = null;
            if (null != importer)
            {
                // Passes null overrides and a null default namespace, so the mapping comes only
                // from the type's own attributes.
                typeMapping = importer.ImportTypeMapping(type, null, null);
            }
            // Returns null when either the importer or the factory is missing, and Deserialize
            // treats that as no data.
            if ((null != factory) && (null != typeMapping))
            {
                retVal = factory.CreateSerializer(typeMapping);
            }
            return retVal;
        }
    }
}
