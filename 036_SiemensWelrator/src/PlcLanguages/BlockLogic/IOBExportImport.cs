using System.Xml;
using System.Xml.Serialization;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a service provider that can be used to export and import ob events.
    /// </summary>
    public interface IOBExportImport
    {
        /// <summary>
        /// Exports all associated event handler of an OB object to XML.
        /// </summary>
        /// <param name="writer">An instance of an <c>XmlWriter</c> used by this method to export all event data to the XML file</param>
        /// <param name="obInstance">An instance of an <c>ICoreObject</c> representing for which ob the events should be returned.</param>
        /// <param name="flags">Additionaly do export operation which is specified by the <c>ExportFlags.</c></param>
        void ExportEvents(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags);

        /// <summary>
        /// Adds event handler to OB from an XML file
        /// </summary>
        /// <param name="reader">An instance of an <c>System.Xml.XmlReader</c> used by this method to import event data from  the XML file</param>
        /// <param name="obInstance">An instance of an <c>ICoreObject</c> representing for which ob the events should be returned.</param>
        /// <param name="elementName"> XML element for which <c>elementName.</c> </param>
        /// <param name="flags">Additionaly do import operation which is specified by the <c>ImportFlags.</c></param>
        /// <param name="feedbackContext"> Stores the error messages </param>
        void ImportEvents(XmlReader reader, IPlusCodeBlock obInstance, string elementName, ImportFlags flags, IFeedbackContext feedbackContext);

        /// <summary>
        /// Import OrganizationBlockEventDataAttributes
        /// </summary>
        /// <param name="reader">An instance of an <c>System.Xml.XmlReader</c> used by this method to import event data from  the XML file</param>
        /// <param name="obInstance">An instance of an <c>ICoreObject</c> representing for which ob the events should be returned.</param>
        /// <param name="flags">Additionaly do import operation which is specified by the <c>ImportFlags.</c></param>
        /// <param name="feedbackContext"> Stores the error messages </param>
        void ImportOrganizationBlockEventDataAttributes(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags, IFeedbackContext feedbackContext);

        /// <summary>
        /// Export scheduled events to XML
        /// </summary>
        /// <param name="writer">An instance of an <c>XmlWriter</c> used by this method to export all event data to the XML file</param>
        /// <param name="controllerTarget"> An instance of an <c>ICoreObject</c> representing different type of target which maintains events</param>
        /// <param name="flags">Additionaly do export operation which is specified by the <c>ExportFlags.</c></param>
        void ExportScheduledEvents(XmlWriter writer, ICoreObject controllerTarget, ExportFlags flags);

        /// <summary>
        /// Import the scheduled events from XML file
        /// </summary>
        /// <param name="reader">An instance of an <c>System.Xml.XmlReader</c> used by this method to import event data from  the XML file</param>
        /// <param name="controllerTarget">An instance of an <c>ICoreObject</c> representing different type of target which maintains events</param>
        /// <param name="flags">Additionaly do import operation which is specified by the <c>ImportFlags.</c></param>
        /// <param name="feedbackContext"> Stores the error messages</param>
        void ImportScheduledEvents(XmlReader reader, ICoreObject controllerTarget, ImportFlags flags, IFeedbackContext feedbackContext);

        /// <summary>
        /// Export the constant tag, if an object constant exist
        /// </summary>
        /// <param name="writer">An instance of an <c>XmlWriter</c> used by this method to export all constant tag to the XML file</param>
        /// <param name="obInstance"> An instance of an <c>IPlusCodeBlock</c> representing for which obInstance the constant tag should be returned</param>
        /// <param name="flags">Additionaly do export operation which is specified by the <c>ExportFlags.</c></param>
        void ExportConstantTag(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags);

        /// <summary>
        /// Import the constant tag from a XML
        /// </summary>
        /// <param name="reader">An instance of an <c>System.Xml.XmlReader</c> used by this method to import constant tag from  the XML file</param>
        /// <param name="obInstance">An instance of an <c>ICoreObject</c> representing for which ob the tag should be returned</param>
        /// <param name="flags">Additionaly do import operation which is specified by the <c>ImportFlags.</c></param>
        void ImportConstantTag(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags);

        /// <summary>
        /// Exports PIP from code blocks
        /// </summary>
        /// <param name="writer">An instance of an <c>XmlWriter</c> used by this method to export PIP to the XML file</param>
        /// <param name="obInstance">An instance of an <c>IPlusCodeBlock</c> representing for which ob the PIP should be returned</param>
        /// <param name="flags">Additionaly do export operation which is specified by the <c>ExportFlags.</c></param>
        void ExportPip(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags);

        /// <summary>
        /// Imports PIP to code blocks
        /// </summary>
        /// <param name="reader">An instance of an <c>System.Xml.XmlReader</c> used by this method to import PIP from  the XML file</param>
        /// <param name="obInstance">An instance of an <c>ICoreObject</c> representing for which ob the PIP should be returned</param>
        /// <param name="flags">Additionaly do import operation which is specified by the <c>ImportFlags.</c></param>
        void ImportPip(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags);

        /// <summary>
        /// Exports allowed PIP from code blocks
        /// </summary>
        /// <param name="writer">An instance of an <c>XmlWriter</c> used by this method to export PIP to the XML file</param>
        /// <param name="obInstance">An instance of an <c>IPlusCodeBlock</c> representing for which ob the PIP should be returned</param>
        /// <param name="flags">Additionaly do export operation which is specified by the <c>ExportFlags.</c></param>
        void ExportAllowedPip(XmlWriter writer, IPlusCodeBlock obInstance, ExportFlags flags);

        /// <summary>
        /// Imports allowed PIP to code blocks
        /// </summary>
        /// <param name="reader">An instance of an <c>System.Xml.XmlReader</c> used by this method to import PIP from  the XML file</param>
        /// <param name="obInstance">An instance of an <c>ICoreObject</c> representing for which ob the PIP should be returned</param>
        /// <param name="flags">Additionaly do import operation which is specified by the <c>ImportFlags.</c></param>
        void ImportAllowedPip(XmlReader reader, IPlusCodeBlock obInstance, ImportFlags flags);
    }
}
