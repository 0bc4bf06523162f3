using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.IO;
using Siemens.Automation.Basics.MetaService;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.TechTrace.Editor.Common.ViewModel;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Creates content descriptions for the Property Editor.
    /// </summary>
    internal class PvcContentDescriptionHelper : IPvcContentDescriptionHelper
    {
        private static IPvcContentDescriptionHelper s_Instance;
        /// <summary>
        /// Description files are opened relative to this installation meta path.
        /// </summary>
        private const string s_MetaPath = @"FrameApplication\PropertyEditor";

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static IPvcContentDescriptionHelper Instance
        {
            // Lazy creation is not locked, so concurrent first access could create two instances.
            get { return s_Instance ?? (s_Instance = new PvcContentDescriptionHelper()); }
        }

        /// <summary>
        /// Disable public constructor
        /// </summary>
        private PvcContentDescriptionHelper()
        {
        }

        /// <summary>
        /// Generates XML from the specified file name and objectTable
        /// </summary>
        /// <param name="propertyEditorXmlFileName">File name of XML file</param>
        /// <param name="objectTable">The Object-Table with the Nodes for @ObjectTable references..</param>
        /// <param name="addTreeNodesToXml"></param>
        /// <returns></returns>
        public PvcContentDescription GetDescription(string propertyEditorXmlFileName, IReadOnlyDictionary<string, object> objectTable, Action<XmlDocument> addTreeNodesToXml)
        {
            if (objectTable == null)
            {
                // A null table is replaced by an empty read-only one so PvcContentDescription
                // always gets a table.
                objectTable = new ReadOnlyDictionary<string, object>(new Dictionary<string, object>());
            }

            using (IMetaAccess metaAccess = MetaServiceFacade.InstallationMetaService.GetServiceMeta(s_MetaPath))
            {
                var xmlDocument = new SecureXmlDocument();

                // The file stream is closed before the callback runs, while the meta access stays
                // open until the description is built.
                using (PlatformStream xmlFileStream = metaAccess.Open(propertyEditorXmlFileName))
                {
                    xmlDocument.Load(xmlFileStream);
                }

                if (addTreeNodesToXml != null)
                {
                    // The callback may change the loaded document before its root element is
                    // handed to the description.
                    addTreeNodesToXml(xmlDocument);
                }

                return new PvcContentDescription(xmlDocument.DocumentElement, objectTable);
            }
        }

        /// <summary>
        /// Adds the XML from the specified content description to the <c>PropertyView</c> control.
        /// </summary>
        /// <param name="workingContext">The workingContext that is used in CreateTargets</param>
        /// <param name="control">The <c>PropertyView</c> control to add the XML to.</param>
        /// <param name="contentDescriptions">The PvcContentDescriptionBase with the target objects to create the XML from.</param>
        public void AddXmls(Automation.Basics.IWorkingContext workingContext, PropertyView control, IEnumerable contentDescriptions)
        {
            // Throws when contentDescriptions is null; items that are not IPvcContentDescriptionEx
            // are skipped by AddXml.
            foreach (var contentDescription in contentDescriptions)
            {
                AddXml(workingContext, control, contentDescription);
            }
        }

        /// <summary>
        /// Adds the XML from the specified content description to the <c>PropertyView</c> control.
        /// </summary>
        /// <param name="workingContext">The workingContext that is used in CreateTargets</param>
        /// <param name="control">The <c>PropertyView</c> control to add the XML to.</param>
        /// <param name="contentDescription">The PvcContentDescriptionBase with the target objects to create the XML from.</param>
        public void AddXml(Automation.Basics.IWorkingContext workingContext, PropertyView control, object contentDescription)
        {
            // Objects of any other type are ignored without error.
            var description = contentDescription as IPvcContentDescriptionEx;
            if (description != null)
            {
                // Get the data ojects from coreObject to create the target definitions to replace the  placeholders in the XML node
                var targets = description.CreateTargetObjects(workingContext, default(PropertyPageConfiguration));

                // add description and target objects to property view
                control.AddXml(description.XmlNode, targets);
            }
        }
    }
}
