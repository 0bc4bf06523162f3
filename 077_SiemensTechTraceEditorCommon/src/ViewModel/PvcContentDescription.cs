using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.PropertyEditor;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Implementation of IPvcContentDescriptionEx that needs to be used in the 
    /// constructor of a TefroDocumentItemNode
    /// </summary>
    internal sealed class PvcContentDescription : IPvcContentDescriptionEx
    {
        #region Members
        /// <summary>
        /// Target objects handed to the property page. They are returned unchanged every time.
        /// </summary>
        private readonly IReadOnlyDictionary<string, object> m_ObjectTable;

        private readonly XmlNode m_XmlNode;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PvcContentDescription"/> class.
        /// </summary>
        /// <param name="xmlNode">The xml node.</param>
        /// <param name="objectTable">The object table.</param>
        public PvcContentDescription(XmlNode xmlNode, IReadOnlyDictionary<string, object> objectTable)
        {
            ExceptionHelper.ThrowIfNull(xmlNode, "xmlNode");
            ExceptionHelper.ThrowIfNull(objectTable, "objectTable");

            m_XmlNode = xmlNode;
            m_ObjectTable = objectTable;
        }

        /// <summary>
        /// Gets the view working context.
        /// </summary>
        /// <value>The view working context.</value>
        public IWorkingContext ViewWorkingContext { get; private set; }

        /// <summary>
        /// Gets the xml node with the necessary view personalization settings.
        /// </summary>
        /// <value>The xml node.</value>
        XmlNode IPvcContentDescriptionEx.XmlNode { get { return m_XmlNode; } }

        IReadOnlyDictionary<string, object> IPvcContentDescriptionEx.CreateTargetObjects(
                IWorkingContext uiWorkingContext, PropertyPageConfiguration propertyPageConfiguration)
        {
            // A null context is accepted and stored. Only a context that is present but is not a
            // view context is rejected.
            if (uiWorkingContext != null && !uiWorkingContext.IsViewContext)
            {
                throw new ArgumentException("uiWorkingContext is not a UI WorkingContext");
            }

            // The working context is only known once the page creates its target objects, so
            // ViewWorkingContext stays null until then.
            ViewWorkingContext = uiWorkingContext;
            return m_ObjectTable;
        }
    }
}
