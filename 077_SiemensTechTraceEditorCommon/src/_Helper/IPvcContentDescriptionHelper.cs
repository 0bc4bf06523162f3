using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.TechTrace.Editor.Common.ViewModel;
using System;
using System.Xml;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Builds property view content descriptions from XML files and adds their XML to property view
    /// controls.
    /// </summary>
    interface IPvcContentDescriptionHelper
    {
        /// <summary>
        /// Gets the description including the xml document of the specified file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="objectTable">if specified the xml data will be extended with a list of dedicated values</param>
        /// <param name="addTreeNodesToXml">if specified gives possibility to extend the xml document in every node</param>
        /// <returns>ContentDescription of <see cref="PvcContentDescription"/></returns>
        PvcContentDescription GetDescription(string fileName, IReadOnlyDictionary<string, object> objectTable = null, Action<XmlDocument> addTreeNodesToXml = null);

        /// <summary>
        /// Adds the XML of each given content description to the property view control in the given
        /// working context.
        /// </summary>
        void AddXmls(IWorkingContext workingContext, Siemens.Automation.UI.Controls.PropertyViewControl.PropertyView control, IEnumerable contentDescriptions);

        /// <summary>
        /// Adds the XML of a single content description to the property view control; the
        /// description is typed as object, so the compiler does not check its type.
        /// </summary>
        void AddXml(IWorkingContext workingContext, Siemens.Automation.UI.Controls.PropertyViewControl.PropertyView control, Object contentDescription);
    }
}
