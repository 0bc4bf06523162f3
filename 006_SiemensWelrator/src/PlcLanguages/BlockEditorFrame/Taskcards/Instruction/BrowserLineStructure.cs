namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Class for the representation of LCS structural nodes
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class BrowserLineStructure : BrowserLine, IDomainGridObjectHierarchy
    {
        #region members
        private BrowserLineCollection m_ChildrenCollection;
        #endregion

        #region construction
        public BrowserLineStructure(InstructionBrowser control, BrowserLine parent, GuiStructureNodeLine element)
            : base(control, parent, element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            Structure = element;
            // Must be paired with the unsubscription in Dispose so the node does not keep this
            // line alive.
            Structure.VersionChanged += this.Structure_VersionChanged;
            // New structure lines take the browser's auto-expand setting, so the control must
            // already be set when lines are created.
            IsExpanded = Control.AutoExpandAll;
        }
        #endregion construction

        #region private event handlers

        private void Structure_VersionChanged(object sender, EventArgs eventArgs)
        {
            // The children are rebuilt only if they were already created; otherwise they are built
            // from the new version on first access.
            if (m_ChildrenCollection != null)
                m_ChildrenCollection.UpdateElements(Structure.ChildNodes);

            OnObjectChanged(new DomainGridObjectEventArgs(this, new StringCollection() { ColumnNames.Version }));
        }
        #endregion

        #region overrides
        /// <summary>
        /// Returns an empty tooltip
        /// </summary>
        /// <param name="attributeId">Identifying the Attribute for which the tooltip text is requested. Can NOT be null.</param>
        /// <returns>an empty string</returns>
        public override string GetTooltip(string attributeId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the value (as string) of an attribute (e.g. Version)
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>String.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only smallCap names for column names must be used.")]
        public override string GetStringAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Version:

                    // suppress the display of a single available version a child structure of a standard element's domain" PAFW-159939
                    var parent = this.Structure.Parent;
                    // A structure whose parent comes from the same library shows no version of its
                    // own, since the parent owns the version choice.
                    if (parent != null && parent.LibGuid == LibGuid)
                        return null;

                    break;
            }

            return base.GetStringAttribute(attributeId);
        }
        #endregion overrides

        public string LibGuid
        {
            get { return Structure.LibGuid; }
        }

        #region properties

        public GuiStructureNodeLine Structure
        {
            get; private set;
        }

        /// <summary>
        /// Child items in the display list
        /// </summary>
        public override BrowserLineCollection Children
        {
            get
            {
                // Category lines, with structure type Element, offer no child collection, so they
                // are shown without children.
                if (Structure.StructureType == LCSStructureTypes.Element)
                    return null;

                // A disposed collection is replaced so a rebuilt parent never hands the grid a
                // collection that has been cleared.
                if (m_ChildrenCollection == null || m_ChildrenCollection.IsDisposed)
                    m_ChildrenCollection = new BrowserLineCollection(Control, this, Structure.ChildNodes);

                return m_ChildrenCollection;
            }
        }
        #endregion properties

        #region IDomainGridObject
        /// <summary>
        /// Returns an <see cref="IDomainGridObjectCollection">IDomainGridObjectCollection object</see> containing all child items
        /// </summary>
        /// <param name="policy">Queriy policy. Should be one of the strings contained in <see cref="DomainGridObjectQueryPolicyNames"/></param>
        /// <param name="domainGridContext">Defines the context of a domain object. The context may be <see langword="null"/>.</param>
        /// <returns><see cref="IDomainGridObjectCollection">IDomainGridObjectCollection object</see> containing all child items</returns>
        public override IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return this.Children;
        }

        /// <summary>
        /// Returns the DomainGrid state of a cell or attribute.
        /// </summary>
        /// <param name="attributeId">attribute id</param>
        /// <returns>the state of the attribute set</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only lower case is allowed")]
        public override long GetAttributeState(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Name:
                    if (Structure.StructureType == LCSStructureTypes.Element)
                        return (long)DomainGridCellResults.Category;
                    else
                        return (long)DomainGridCellResults.Folder;

                case ColumnNames.Version:

                    // suppress the display of a single available version a child structure of a standard element's domain" PAFW-159939
                    var parent = this.Structure.Parent;
                    // Reported as SingleVersion to match the hidden version text and the empty
                    // choice list for the same case.
                    if (parent != null && parent.LibGuid == LibGuid)
                       return (long)DomainGridCellResults.SingleVersion;
                    break;
            }

            return base.GetAttributeState(attributeId);
        }

        /// <summary>
        /// For structure elements, returns some list containing valid values for an attribute
        /// </summary>
        /// <param name="attributeId">attribute id</param>
        /// <returns>some list containing valid values for an attribute</returns>
        public override IList GetSupportedAttributeValues(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Version:

                    // suppress the display of a single available version a child structure of a standard element's domain" PAFW-159939
                    var parent = this.Structure.Parent;
                    if (parent != null && parent.LibGuid == LibGuid)
                        return null;
                    break;

                default:
                    break;
            }

            return base.GetSupportedAttributeValues(attributeId);
        }

        /// <summary>
        /// Indicates whether this node is a collection or not.
        /// </summary>
        public override bool IsStructured
        {
            get
            {
                return this.Structure.StructureType == LCSStructureTypes.Structured;
            }
        }

        /// <summary>
        /// Indicates whether this node is a category or not.
        /// </summary>
        public override bool IsCategory
        {
            get
            {
                return this.Structure.StructureType == LCSStructureTypes.Element;
            }
        }

        #endregion IDomainGridObject

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose redirection
        /// </summary>
        /// <param name="disposing">did you already dispose?</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Structure is cleared after detaching, so this line must not be used after
                // disposal.
                this.Structure.VersionChanged -= this.Structure_VersionChanged;
                Structure = null;

                if (m_ChildrenCollection != null)
                {
                    // Disposing the child collection also disposes every child line and detaches
                    // their node events.
                    m_ChildrenCollection.Dispose();
                    m_ChildrenCollection = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region IDomainGridObjectHierarchy Members / needed for tree

        public bool IsExpanded
        {
            get; set;
        }

        public void ToggleExpanded()
        {
            IsExpanded = !IsExpanded;

            // The empty change notice, with no column list, prompts the tree to redraw the row
            // with its new expansion state.
            OnObjectChanged(new DomainGridObjectEventArgs(this));
        }

        #endregion
    }
}
