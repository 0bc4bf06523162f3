using Siemens.Automation.CommonServices;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides access to an editors content data (XML for Editors)
    /// </summary>
    public interface IContent
    {
        /// <summary>
        /// Provides access to editors content properties
        /// </summary>
        IContentTimestamps Timestamps { get; }

        /// <summary>
        /// True, if SessionState (data from additional xml file) shall be stored along SetXML call, 
        /// false if session state shall be stored separate
        /// Note: If true call BeginContentInitialization and EndContentInitialization to load the additional xml part
        /// </summary>
        bool UpdateAdditionalDataAlongXMLUpdate { get; }
        /// <summary>
        /// When true, ident changes are not reported during compile.
        /// </summary>
        bool SuppressIdentChangesDuringCompile { get;}

        /// <summary>
        /// Sets stringified xml content content
        /// </summary>
        /// <param name="content">(stringified) xml content</param>
        /// <returns></returns>
        IMessageCell SetXml(string content);
        /// <summary>
        /// Gets stringified xml content
        /// </summary>
        /// <returns></returns>
        string GetXml();

        /// <summary>
        /// Sets xml content content
        /// </summary>
        /// <param name="contentReader">ContentReader</param>
        /// <returns></returns>
        IMessageCell SetXml(XmlReader contentReader);
        /// <summary>
        /// Gets xml-content
        /// </summary>
        /// <param name="contentWriter">XmlWriter</param>
        void GetXml(XmlWriter contentWriter);

        /// <summary>
        /// Updates editors content from xml partially<br>
        /// ( updates xml content without clearing it)
        /// </summary>
        /// <param name="content">(stringified) xml content</param>
        /// <returns></returns>
        IMessageCell UpdateXml(string content);

        /// <summary>
        /// Update xml content content
        /// </summary>
        /// <param name="contentReader">ContentReader</param>
        /// <returns></returns>
        IMessageCell UpdateXml(XmlReader contentReader);

        /// <summary>
        /// Name of additional data
        /// </summary>
        string AdditionalDataName { get; }

        /// <summary>
        /// Sets additional content of xml editors story.
        /// </summary>
        /// <param name="xmlText">(stringified) xml test</param>
        void SetAdditionalData(string xmlText);
        /// <summary>
        /// Gets additional content of xml editors story.
        /// </summary>
        /// <returns></returns>
        string GetAdditionalData();

        /// <summary>
        /// Starts the editor content initialization. 
        /// Enables that the extra data (from additional xml file) can be injected with SetXML instead of SetAdditionalData
        /// Generally it is important to call this function for all injections and extractions
        /// </summary>
        /// <param name="undoRedo">Indicates whether this content is part of an undo redo process.</param>
        void BeginContentInitialization(bool undoRedo);
        /// <summary>
        /// Ends the editor content initialization. 
        /// </summary>
        void EndContentInitialization();
    }
}
