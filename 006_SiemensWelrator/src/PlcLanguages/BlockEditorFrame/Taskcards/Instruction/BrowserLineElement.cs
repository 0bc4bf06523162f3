using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices.ClipboardService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// Class for the representation of LCS Elements
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class BrowserLineElement : BrowserLine, IBrowserLineElement
    {
        #region members
        private string m_CascadedToolTipURI;
        #endregion

        #region delegated methods and properties
        private string CascadedToolTipURI
        {
            get
            {
                if (Element == null)
                    return null;

                // The URI is looked up once per selected version; SelectVersion clears it. A null
                // result is looked up again on each access.
                if (m_CascadedToolTipURI == null)
                {
                    m_CascadedToolTipURI = Element.GetCascadedToolTipURI();
                }
                return m_CascadedToolTipURI;
            }
        }
        #endregion delegated methods and properties

        #region construction
        public BrowserLineElement(InstructionBrowser control, BrowserLine parent, GuiElementNodeLine element)
            : base(control, parent, element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            // The element subscribes to its node's version changes and must unsubscribe in Dispose
            // so the node does not keep this line alive.
            Element = element;
            ((IGuiNodeLine)Element).VersionChanged += Element_VersionChanged;
        }
        #endregion construction

        #region overrides
        public override void SelectVersion(string version)
        {
            base.SelectVersion(version);
            m_CascadedToolTipURI = null;
        }

        /// <summary>
        /// Get the tooltip text for the given <paramref name="attributeId"/>
        /// </summary>
        /// <param name="attributeId">Identifying the Attribute for which the tooltip text is requested. Can NOT be null.</param>
        /// <returns>returns a multi language tool tip</returns>
        public override string GetTooltip(string attributeId)
        {
            // With no own tooltip but a cascaded tooltip URI, the display name is shown as the
            // tooltip text.
            if (MultiLanguageToolTip != null)
                return MultiLanguageToolTip.ToString();

            if (CascadedToolTipURI != null)
                return MultiLanguageName.ToString();

            return base.GetTooltip(attributeId);
        }

        public IGuiElementNodeLine Element
        {
            get; private set;
        }

        /// <summary>
        /// Version changed event handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="eventArgs">Event arguments</param>
        private void Element_VersionChanged(object sender, EventArgs eventArgs)
        {
            // A version change can alter both the display name and the version cell, so both
            // columns are reported as changed.
            this.OnObjectChanged(new DomainGridObjectEventArgs(this, new StringCollection() { ColumnNames.Name, ColumnNames.Version }));
        }

        /// <summary>
        /// Returns the child items; an element has none.
        /// </summary>
        /// <param name="policy">Query policy.</param>
        /// <param name="domainGridContext">Context of the domain object.</param>
        /// <returns>Always <see langword="null"/>.</returns>
        public override IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }

        /// <summary>
        /// Returns the value of an attribute (the image, the valuetype...).
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>Attribute value.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only lower case is allowed")]
        public override object GetAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Description: return MultiLanguageToolTip;
                default: return base.GetAttribute(attributeId);
            }
        }

        /// <summary>
        /// Returns the DomainGrid state of a cell or attribute.
        /// </summary>
        /// <param name="attributeId">Attribute id.</param>
        /// <returns>The DomainGrid state of the attribute.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only lower case is allowed")]
        public override long GetAttributeState(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Name:
                    if (Element != null)
                    {
                        // Elements hidden by the filter stay in the list but are shown greyed out.
                        if (Element.DisplayState == LCSFilterResults.InvisibleLine)
                            return (long)DomainGridCellResults.GrayedElement;
                        else
                            return (long)DomainGridCellResults.Element;
                    }
                    break;
            }

            return base.GetAttributeState(attributeId);
        }

        /// <summary>
        /// For something that is used by tooltip redirection
        /// </summary>
        /// <param name="attributeId">attribute id</param>
        /// <returns>tooltip</returns>
        public override string GetCascadedTooltip(string attributeId)
        {
            return CascadedToolTipURI;
        }

        /// <summary>
        /// Indicates whether this node is a collection or not.
        /// </summary>
        public override bool IsStructured
        {
            get { return false; } // terminal node!
        }

        /// <summary>
        /// Indicates whether this node is a category or not.
        /// </summary>
        public override bool IsCategory
        {
            get
            {
                return false;
            }
        }
        #endregion overrides

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose redirection
        /// </summary>
        /// <param name="disposing">did you already dispose?</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                ((IGuiNodeLine)Element).VersionChanged -= this.Element_VersionChanged;
                Element = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods of IClipboardSource

        /// <summary>
        /// Fills the IDataObject of the clipboard for Copy action.
        /// </summary>
        /// <param name="formatterCache">The IFormatterCache to be used</param>
        /// <param name="byRef">true if the data should be provided by reference, false - by value</param>
        public override void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {
            if (null == formatterCache) throw new ArgumentNullException(nameof(formatterCache));

            if (Element == null)
                return;

            this.Control?.ProvideClipboardData(formatterCache, Element);
        }

        /// <summary>
        /// Handles the DoBeginDrag action.
        /// It may call DoDragDrop to start the drag and drop process.
        /// </summary>
        /// <param name="formatterCache">The IFormatterCache to be used</param>
        /// <returns>one of the DragDropEffects settings</returns>
        public override DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
        {
            // Only elements whose display state is None can be dragged; greyed elements give no
            // drag effect.
            if (!CanCopy)
                return DragDropEffects.None;

            // Drag data is provided by reference, whereas a clipboard copy passes the caller's
            // choice.
            ProvideCopyData(formatterCache, true);
            return DragDropEffects.Copy;
        }

        /// <summary>
        /// Gets a value indicating whether the current instance can be copied into the clipboard.
        /// Propagates the call to enclosed <see cref="IClipboardContentProvider"/>, if no own IClipboardContentProvider is set.
        /// </summary>
        public override bool CanCopy
        {
            get
            {
                // Copying needs a live element that is fully visible under the current filter.
                return Element != null && Element.DisplayState == LCSFilterResults.None;
            }
        }

        #endregion
    }
}
