using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using System.Xml.Schema;
using S7XmlSecurity = Siemens.Automation.Basics.Xml.SecureXmlReaderSettings;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class TechnologicalServiceMeta

    /// <summary>
    /// Template definition for technological objects.
    /// </summary>
    [Serializable()]
    public class TechnologicalServiceMeta
    {
        #region Properties

        /// <summary>
        /// Root of the definition tree, filled from every XML file in the metadata folder. The
        /// collection has no setter, so deserialization adds to the instance created in the
        /// constructor instead of replacing it.
        /// </summary>
        private CommandObjectTypeCollection m_CommandObjectTypes;

        /// <summary>
        /// Gets the object type collection.
        /// </summary>
        /// <value>An <c>CommandObjectTypeCollection</c>.</value>
        [XmlElement("CommandObjectType")]
        public CommandObjectTypeCollection CommandObjectTypes
        {
            get { return m_CommandObjectTypes; }
        }
        /// <summary>
        /// Set only after every file in the directory was added without an exception. A failing
        /// file leaves it false.
        /// </summary>
        private bool m_MetaRead;
        /// <summary>
        /// Gets or sets if the meta was read succesfully.
        /// </summary>
        [XmlIgnore]
        public bool MetaRead
        {
            get { return m_MetaRead; }
            private set { m_MetaRead = value; }
        }

        /// <summary>
        /// Static, so it is shared by all instances. It holds the last file handed to Add(string)
        /// and is never reset. It is read only to name the file in duplicate-entry exception
        /// messages.
        /// </summary>
        private static string g_CurrentFileName = null;
        /// <summary>
        /// Gets the current deserialized file.
        /// </summary>
        [XmlIgnore]
        public static string CurrentFileName
        {
            get { return g_CurrentFileName; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Default Ctor.
        /// </summary>
        public TechnologicalServiceMeta()
        {
            m_CommandObjectTypes = new CommandObjectTypeCollection(this);
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="collection"></param>
        public TechnologicalServiceMeta(CommandObjectTypeCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // The new collection gets this instance as its parent.
            m_CommandObjectTypes = new CommandObjectTypeCollection(this, collection);
        }
        #endregion

        #region TryGet Methods

        /// <summary>
        /// Trys to get the portalView command id from the given coreObject type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="commandId">The <c>commandId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetPortalViewCommanId(ICoreObject coreObject, out string commandId)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Returns the first match in collection order across all command object types.
            return m_CommandObjectTypes.TryGetPortalViewCommandId(coreObject, out commandId);
        }

        /// <summary>
        /// Trys to get the service id from the given object type name.
        /// </summary>
        /// <param name="object">A <c>ICoreObject</c> or <c>string</c>.</param>
        /// <param name="serviceId">The <c>serviceId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetServiceId(object @object, out string serviceId)
        {
            // An ICoreObject or a type name string is accepted. Any other type yields no type name
            // and so returns false.
            if (@object == null)
            {
                throw new ArgumentNullException("object");
            }
            return m_CommandObjectTypes.TryGetServiceId(@object, out serviceId);
        }

        /// <summary>
        /// Trys to get whether the type name shall have multi instance support from the given object type name.
        /// </summary>
        /// <param name="subType">A type.</param>
        /// <param name="hasMultiInstanceSupport">The <c>hasMultiInstanceSupport</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetHasMultiInstanceSupport(string subType, out bool hasMultiInstanceSupport)
        {
            // An empty subType also throws ArgumentNullException, not ArgumentException.
            if (string.IsNullOrEmpty(subType))
            {
                throw new ArgumentNullException("subType");
            }
            return m_CommandObjectTypes.TryGetHasMultiInstanceSupport(subType, out hasMultiInstanceSupport);
        }

        /// <summary>
        /// Try to get the replace editor support defition from the given core object type name and editor frame id.
        /// </summary>
        /// <param name="subType">A type.</param>
        /// <param name="editorFrameId">The editor frame id.</param>
        /// <param name="allowReplaceEditor">The <c>allowReplaceEditor</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetAllowReplaceEditor(string subType, string editorFrameId, out bool allowReplaceEditor)
        {
            if (string.IsNullOrEmpty(subType))
            {
                throw new ArgumentNullException("subType");
            }
            if (string.IsNullOrEmpty(editorFrameId))
            {
                throw new ArgumentNullException("editorFrameId");
            }
            return m_CommandObjectTypes.TryGetAllowReplaceEditor(subType, editorFrameId, out allowReplaceEditor);
        }

        /// <summary>
        /// Try to get the commandId editorFrameId pairs from the given core object type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="commandIdEditorFrameIdPairs">All CommandId EditorFrameId pairs of the given sub type.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetCommandIdEditorFrameIdPairs(object coreObject, out IDictionary<string, string> commandIdEditorFrameIdPairs)
        {
            // Unlike its siblings there is no null check here. A null argument yields no type
            // name, so the call returns false with null pairs instead of throwing.
            return m_CommandObjectTypes.TryGetCommandIdEditorFrameIdPairs(coreObject, out commandIdEditorFrameIdPairs);
        }

        /// <summary>
        /// Gets all subtypes of all different command object types which allow global search.
        /// </summary>
        /// <returns>Enumaration of subtypes</returns>
        public IEnumerable<string> GetGlobalSearchSupportingSubTypes()
        {
            return m_CommandObjectTypes.GetGlobalSearchSupportingSubTypes();
        }
        #endregion

        #region Interal Methods.

        #region ReadMeta

        /// <summary>
        /// Triggers reading the meta data via xml serialization.
        /// </summary>
        public void ReadMeta()
        {
            // Relative to the platform root, giving
            // "<root>\Data\IECPL\PLTOSupport\TechnologicalService".
            const string metaFolderName = "Data\\IECPL\\PLTOSupport\\TechnologicalService";
            string metaPath = PlatformEnvironment.RootDirectory + Path.DirectorySeparatorChar + metaFolderName;
            this.ReadMeta(metaPath);
        }

        /// <summary>
        /// Reads the meta data via xml serialization.
        /// </summary>
        /// <param name="metaDirectory">File path to the directory where the meta data files are located.</param>
        public void ReadMeta(string metaDirectory)
        {
            if (metaDirectory == null)
            {
                throw new ArgumentNullException("metaDirectory");
            }

            if (!Directory.Exists(metaDirectory))
            {
                throw new DirectoryNotFoundException(metaDirectory);
            }

            // Only *.xml files directly in the folder are read, without subfolders.
            // Directory.GetFiles does not guarantee an order.
            string[] metaFiles = Directory.GetFiles(metaDirectory, "*.xml");
            // The first file that throws ends the loop. Types from files read before it stay
            // merged, and MetaRead stays false.
            foreach (string file in metaFiles)
            {
                Add(file);
            }
            MetaRead = true;
        }

        /// <summary>
        /// Adds technological object type meta definitions from the given file.
        /// </summary>
        /// <param name="technologicalServiceMeta">Template to add.</param>
        private void Add(TechnologicalServiceMeta technologicalServiceMeta)
        {
            if (technologicalServiceMeta == null)
            {
                throw new ArgumentNullException("technologicalServiceMeta");
            }

            string duplicateName;
            // The whole incoming file is checked before anything is added, so a duplicate full
            // name leaves this instance unchanged for that file.
            if (IsContained(technologicalServiceMeta, out duplicateName))
            {
                throw new XmlException(string.Format("Duplicate entry: \"{0}\" in \"{1}\".", duplicateName ?? string.Empty, CurrentFileName ?? string.Empty));
            }

            // Types with the same name in several files are merged: their command objects move
            // into the already known type. A name seen for the first time is appended as a new
            // type.
            foreach(CommandObjectType otype in technologicalServiceMeta.CommandObjectTypes)
            {
                CommandObjectType firstEqual = null;
                foreach(CommandObjectType alreadyAvailable in this.CommandObjectTypes)
                {
                   // The name comparison is ordinal and case-sensitive.
                   if(otype.Name.Equals(alreadyAvailable.Name))
                    {
                        firstEqual = alreadyAvailable;
                        break;
                    }
                }

                if (firstEqual != null)
                {
                    foreach (CommandObject coject in otype.CommandObjects)
                    {
                        // CommandObjectCollection.AddItem throws if a SubType already exists in
                        // the target type.
                        firstEqual.CommandObjects.Add(coject);
                    }
                    continue;
                }

                //ok, collection does not contain an identical type as it seems...
                this.CommandObjectTypes.Add(otype);
             }
        }

        /// <summary>
        /// Checks for already existing entries.
        /// </summary>
        /// <param name="technologicalServiceMeta">The <c>TechnologicalObjectMeta</c> to test.</param>
        /// <param name="fullName">If true: The full name of the duplicate entry, otherwise null.</param>
        /// <returns>True, if a duplicate entry was found.</returns>
        private bool IsContained(TechnologicalServiceMeta technologicalServiceMeta, out string fullName)
        {
            fullName = null;
            bool contains = false;

            // Check if an entry is already contained.
            foreach (CommandObjectType otype in technologicalServiceMeta.CommandObjectTypes)
            {
                // Stops at the first duplicate, so fullName reports only that one.
                contains |= this.CommandObjectTypes.IsContained(otype, out fullName);
                if (contains)
                {
                    break;
                }
            }
            return contains;
        }

        /// <summary>
        /// Add a meta definition file
        /// </summary>
        /// <param name="file">The file to add</param>
        private void Add(string file)
        {
            // Set before deserializing, so duplicate exceptions raised while this file is read or
            // merged name this file.
            g_CurrentFileName = file;
            TechnologicalServiceMeta templates = DeSerialize(file);

            // Null when the root element does not match; such a file is skipped without an error.
            if (templates != null)
            {
                this.Add(templates);
            }
        }

        /// <summary>
        /// Read one xml file containing TechnologicalServicMeta definitions
        /// </summary>
        /// <param name="file">The file to add</param>
        /// <returns></returns>
        private TechnologicalServiceMeta DeSerialize(string file)
        {
            TechnologicalServiceMeta metaRead = null;
            XmlReader xmlReader = null;
            // Schema validation is added on top of these reader settings.
            XmlReaderSettings xmlreadersettings = S7XmlSecurity.CreateXmlReaderSettings();

            XmlSerializer serializer = new XmlSerializer(typeof(TechnologicalServiceMeta));
            bool canDeserialize = false;
            XmlSchemaException schemaException = null;

            /* set up validation event handler */
            ValidationEventHandler validationHandler = delegate(object sender, ValidationEventArgs args)
            {
                // Errors are recorded only after CanDeserialize accepted the root element, and
                // only the last one is kept. Warnings, such as a missing XSD, never fail the file.
                if (canDeserialize)
                {
                    // Do not produce the exception for the warning/info messages (e.g. missing XSD)
                    if (args.Severity != XmlSeverityType.Warning)
                    {
                        schemaException = args.Exception;
                    }
                }
            };

            try
            {
                // ProcessSchemaLocation takes the schema from the file's own xsi:schemaLocation.
                xmlreadersettings.ValidationFlags = XmlSchemaValidationFlags.ProcessSchemaLocation |
                                                     XmlSchemaValidationFlags.ReportValidationWarnings |
                                                     XmlSchemaValidationFlags.ProcessIdentityConstraints;
                xmlreadersettings.ValidationType = ValidationType.Schema;
                if (validationHandler != null)
                {
                    xmlreadersettings.ValidationEventHandler += validationHandler;
                }

                xmlReader = XmlReader.Create(file, xmlreadersettings);

                // Tests whether the root element matches TechnologicalServiceMeta.
                canDeserialize = serializer.CanDeserialize(xmlReader);
                if (canDeserialize)
                {
                    metaRead = serializer.Deserialize(xmlReader) as TechnologicalServiceMeta;
                }

                // throw the exception after reading, because
                // the deserialize does not return if there 
                // is an exception in vs 
                if (schemaException != null)
                {
                    // Rethrowing here makes a schema error abort ReadMeta instead of yielding a
                    // partial result.
                    throw schemaException;
                }
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
                if (validationHandler != null)
                {
                    // Detaches the closure so the settings object keeps no reference to it.
                    xmlreadersettings.ValidationEventHandler -= validationHandler;
                }
            }

            return (metaRead);
        }
        #endregion
        #endregion
    }
    #endregion
}
