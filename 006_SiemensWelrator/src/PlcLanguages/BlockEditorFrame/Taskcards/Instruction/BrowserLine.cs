namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices.ClipboardService;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Base class for all browser lines.
    /// <para>
    /// Has a reference to its accompanying instruction browser control and its underlying GUI node.
    /// </para>
    /// <para>
    /// Implements the IBrowserLine interface.
    /// </para>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal abstract class BrowserLine : IBrowserLine
    {
        /// <summary>
        /// "PLCInst.alb" GUID string
        /// </summary>
        protected const string s_PLCInstLibraryGUID = "84314C2C-B286-41C2-9A75-32EA79E15D4B";

        #region consts
        /// <summary>
        /// The attributes in the Domain grid control
        /// For images <see cref="DomainGridObjectAttributeInfo.Image"/> -- <see cref="DomainGridObjectAttributeInfo.ImageListColumn"/>
        /// and/or <see cref="DomainGridObjectAttributeInfo.Icon"/> must be set
        /// For <see cref="ImageResource"/> you may index the small image list with <see cref="ColumnNames.Image"/>
        /// </summary>
        public static class ColumnNames
        {
            public const string Name = "Name";
            public const string Description = "Description";
            public const string Version = "Version";
            public const string Image = "Image";
        }
        #endregion consts

        #region enums
        /// <summary>
        /// Indicates if a cell element is visible or simply a passing object
        /// </summary>
        protected enum DomainGridCellResults : long
        {
            Default = 0,
            Element = 1,
            GrayedElement = 2,
            Folder = 3,
            Category = 4,
            SingleVersion = 5,
            MultiVersion = 6,
        }
        #endregion enums

        #region members
        private ImageList m_SmallImageList;
        private ImageResource m_SmallImage;
        private MultiLanguageString m_MultiLanguageName;
        private MultiLanguageString m_MultiLanguageToolTip;

        private int m_SuspendCounter;
        private readonly Queue<KeyValuePair<DomainGridObjectEventHandler, DomainGridObjectEventArgs>> m_SuspendedEvents = new Queue<KeyValuePair<DomainGridObjectEventHandler, DomainGridObjectEventArgs>>();
        #endregion members

        #region construction
        /// <summary>
        /// Simple c'tor
        /// </summary>
        /// <param name="control">Instruction browser</param>
        /// <param name="parent">Parent browser line</param>
        /// <param name="node">GUI node</param>
        protected BrowserLine(InstructionBrowser control, BrowserLine parent, GuiNodeLine node)
        {
            Control = control;
            Parent = parent;
            GuiNode = node;
        }
        #endregion construction

        #region private methods

        private List<string> GetVersions()
        {
            // If the selected version is already listed, the node's own list is returned as is, so
            // callers must not modify it.
            if (this.GuiNode.Versions.Contains(this.GuiNode.SelectedVersion))
                return this.GuiNode.Versions;

            // Otherwise a copy is made and the selected version is merged in, so the selected
            // value always appears among the choices even when it is no longer offered by the
            // node.
            List<string> versions = new List<string>(this.GuiNode.Versions);
            versions.Add(this.GuiNode.SelectedVersion);
            // The merged list is re-sorted with the node's own version comparer so the added entry
            // lands in order rather than at the end.
            versions.Sort(GuiNodeLine.CompareVersions);
            return versions;
        }
        #endregion private methods

        #region properties

        /// <summary>
        /// Gets the underlying GUI node.
        /// </summary>
        public GuiNodeLine GuiNode
        {
            get;
        }

        /// <summary>
        /// Instruction browser
        /// </summary>
        public InstructionBrowser Control
        {
            get; private set;
        }

        /// <summary>
        /// Gets the parent browser line.
        /// </summary>
        public BrowserLine Parent
        {
            get;
        }

        /// <summary>
        /// Gets the child browser lines collection.
        /// </summary>
        public virtual BrowserLineCollection Children
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the path for the underlying <see cref="IGuiNode"/>
        /// </summary>
        public string[] NavigationPath
        {
            get
            {
                return GuiNode?.NavigationPath;
            }
        }

        /// <summary>
        /// Gets the graphical representation for this IGuiNode.
        /// </summary>
        protected ImageResource SmallImage
        {
            get
            {
                // The image is fetched once and cached; SelectVersion clears the cache so the next
                // read reflects the new version.
                if (m_SmallImage != null)
                    return m_SmallImage;

                return m_SmallImage = GuiNode.GetSmallImage();
            }
        }

        /// <summary>
        /// Gets the multilanguage name
        /// </summary>
        protected MultiLanguageString MultiLanguageName
        {
            get
            {
                // Cached on first read; a null result is not cached, so the node is asked again on
                // the next access.
                return m_MultiLanguageName = m_MultiLanguageName ?? GuiNode?.GetDisplayString();
            }
        }

        /// <summary>
        /// Gets the ToolTip for this element.
        /// </summary>
        protected MultiLanguageString MultiLanguageToolTip
        {
            get
            {
                return m_MultiLanguageToolTip = m_MultiLanguageToolTip ?? GuiNode?.GetToolTip();
            }
        }

        /// <summary>
        /// Gets the current selected version name.
        /// </summary>
        protected string SelectedVersion
        {
            get
            {
                return GuiNode?.SelectedVersion;
            }
        }

        #endregion properties

        /// <summary>
        /// Selects a specific version of the guiNode.
        /// </summary>
        /// <param name="version">Version to select.</param>
        public virtual void SelectVersion(string version)
        {
            GuiNode.SelectVersion(version);
            // All cached display data depends on the selected version, so every cache is dropped
            // after switching.
            m_SmallImageList = null;
            m_SmallImage = null;
            m_MultiLanguageName = null;
            m_MultiLanguageToolTip = null;
        }

        /// <summary>
        /// Deletes the underlying object.
        /// </summary>
        public virtual void Delete()
        {

        }

        #region Implementation of IDomainGridObject
        /// <summary>
        /// Returns the child items of this line.
        /// </summary>
        /// <param name="policy">Query policy.</param>
        /// <param name="domainGridContext">Context of the domain object.</param>
        /// <returns>The child items; none for a plain line.</returns>
        public virtual IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }

        /// <summary>
        /// Indicates whether the attribute id is supported or not.
        /// </summary>
        /// <param name="attributeId">Attribute id.</param>
        /// <returns>True, if attribute is supported; otherwise false.</returns>
        public virtual bool IsAttributeSupported(string attributeId)
        {
            return true;
        }

        /// <summary>
        /// Indicates whether the attribute is read-only or not
        /// </summary>
        /// <param name="attributeId">Attribute id.</param>
        /// <returns>True, if attribute id is read-only, else false.</returns>
        public virtual bool IsAttributeReadOnly(string attributeId)
        {
            return false;
        }

        /// <summary>
        /// Returns the value of an attribute (image or name).
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>Attribute value.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only lower case is allowed")]
        public virtual object GetAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Image: return SmallImage;
                case ColumnNames.Name: return MultiLanguageName;
                default: return null;
            }
        }

        /// <summary>
        /// Sets the value of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <param name="value">New value.</param>
        public virtual void SetAttribute(string attributeId, object value)
        {

        }

        /// <summary>
        /// Returns the value (as string) of an attribute.
        /// </summary>
        /// <param name="attributeId">Column name.</param>
        /// <returns>String.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only smallCap names for column names must be used.")]
        public virtual string GetStringAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Version:

                    // suppress the display of a single available version for a standard element" PAFW-159939
                    if (GuiNode != null && GuiNode.LibGuid == s_PLCInstLibraryGUID
                    && GetVersions().Count < 2)
                        return null;

                    return SelectedVersion;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets the column value.
        /// </summary>
        /// <param name="attributeId">AttributeId id of the column.</param>
        /// <param name="value">New value for the column.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only smallCap names for column names must be used.")]
        public virtual void SetStringAttribute(string attributeId, string value)
        {
            // Version changes are ignored for read-only projects, so the grid cannot switch
            // versions there.
            if (Control.Logic.IsFromReadOnlyProject())
            {
                return;
            }

            if (attributeId == ColumnNames.Version)
                SelectVersion(value);
        }

        /// <summary>
        /// Returns the DomainGrid state of a cell or attribute.
        /// </summary>
        /// <param name="attributeId">attribute id.</param>
        /// <returns>The DomainGrid state of the attribute.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only smallCap names for column names must be used.")]
        public virtual long GetAttributeState(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Version:
                    // MultiVersion lets the grid offer a version choice; it needs an unlocked
                    // version and at least two entries, counting the selected one.
                    if (GuiNode != null
                     && !GuiNode.VersionIsLocked
                     && GetVersions().Count > 1)
                        return (long)DomainGridCellResults.MultiVersion;

                    return (long)DomainGridCellResults.SingleVersion;

                default: return (long)DomainGridCellResults.Default;
            }
        }

        /// <summary>
        /// Sets the attribute state.
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <param name="state">Attribute state vector.</param>
        public virtual void SetAttributeState(string attributeId, long state)
        {

        }

        /// <summary>
        /// Gets the type of the attribute.
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>Attribute type.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only smallCap names for column names must be used.")]
        public virtual Type GetAttributeType(string attributeId)
        {
            switch (attributeId)
            {
                case ColumnNames.Name:
                case ColumnNames.Description:
                case ColumnNames.Image:
                    return typeof(object);

                case ColumnNames.Version:
                    return typeof(string);

                default: return null;
            }
        }

        /// <summary>
        /// Returns all possible attribute values
        /// </summary>
        /// <param name="attributeId">Attribute ID.</param>
        /// <returns>A list of attribute values.</returns>
        public virtual IList GetSupportedAttributeValues(string attributeId)
        {
            // A locked version yields no choices, matching the SingleVersion state reported for
            // it.
            if (attributeId == ColumnNames.Version
                && GuiNode != null
                && !GuiNode.VersionIsLocked)
            {
                return GetVersions();
            }

            return null;
        }

        /// <summary>
        /// Returns the tooltip of a cell.
        /// </summary>
        /// <param name="attributeId">column name.</param>
        /// <returns>Tooltip of a cell.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Only smallCap names for column names must be used.")]
        public virtual string GetTooltip(string attributeId)
        {
            return MultiLanguageToolTip?.ToString();
        }

        /// <summary>
        /// For something that is used by tooltip redirection
        /// </summary>
        /// <param name="attributeId">attribute id</param>
        /// <returns>tooltip</returns>
        public virtual string GetCascadedTooltip(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Sets the tooltip.
        /// </summary>
        /// <param name="attributeId">AttributeId id of the column.</param>
        /// <param name="tooltipText">Tooltip return for a cell.</param>
        public virtual void SetTooltip(string attributeId, string tooltipText)
        {

        }

        /// <summary>
        /// Returns the error state of cell.
        /// </summary>
        public virtual long ErrorState
        {
            get
            {
                return (long)DomainGridCellResults.Default;
            }
        }

        /// <summary>
        /// Indicates whether cell editing is supported or not.
        /// <see cref="IsAttributeSupported"/>
        /// </summary>
        public virtual bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates whether this node is a collection or not.
        /// </summary>
        public virtual bool IsStructured
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Indicates whether structure editing is supported or not.
        /// </summary>
        public virtual bool IsStructureReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates whether this is the root node of not.
        /// </summary>
        public virtual bool IsRoot
        {
            get
            {
                return Parent == null;
            }
        }

        /// <summary>
        /// Indicates whether this node is a category or not.
        /// </summary>
        public virtual bool IsCategory
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the ID of this node (the line itself is used).
        /// </summary>
        public virtual object Id
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns the parent instruction browser node.
        /// </summary>
        public virtual IDomainGridObject ParentItem
        {
            get
            {
                return Parent;
            }
        }

        /// <summary>
        /// Indicates whether a row is an element or a place holder row.
        /// </summary>
        public virtual bool IsEmptyRow
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Suppresses all list updates of the current object.
        /// </summary>
        public virtual void SuspendEvents()
        {
            // Calls nest: every SuspendEvents needs a matching ResumeEvents before queued events
            // are raised.
            m_SuspendCounter++;
        }

        /// <summary>
        /// Resumes all list updates of the current object and raises the updates which have been suppressed in between.
        /// </summary>
        public virtual void ResumeEvents()
        {
            // The counter is not guarded against going below zero, so an unmatched resume leaves
            // it negative and events then keep queuing instead of firing.
            m_SuspendCounter--;
            if (m_SuspendCounter == 0)
            {
                // Queued events are replayed in the order they were raised, each with the handler
                // list captured at that time.
                while (m_SuspendedEvents.Count > 0)
                {
                    var event_ = m_SuspendedEvents.Dequeue();
                    event_.Key?.Invoke(this, event_.Value);
                }
            }
        }

        /// <summary>
        /// Fires when the properties of the object change.
        /// </summary>
        public event DomainGridObjectEventHandler ObjectChangedEvent;

        /// <summary>
        /// Raises an event when this object is beeing deleted.
        /// </summary>
        public event DomainGridObjectEventHandler ObjectDeletedEvent;

        /// <summary>
        /// Raises the <see cref="ObjectChangedEvent"/> event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnObjectChanged(DomainGridObjectEventArgs args)
        {
            if (ObjectChangedEvent != null)
            {
                // While suspended, the current handler list is stored with the arguments; handlers
                // attached later do not receive the replayed event.
                if (m_SuspendCounter == 0)
                {
                    ObjectChangedEvent(this, args);
                }
                else
                {
                    // An event is queued only if someone was subscribed when it was raised.
                    m_SuspendedEvents.Enqueue(new KeyValuePair<DomainGridObjectEventHandler, DomainGridObjectEventArgs>(ObjectChangedEvent, args));
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="ObjectDeletedEvent"/> event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnObjectDeleted(DomainGridObjectEventArgs args)
        {
            if (ObjectDeletedEvent != null)
            {
                if (m_SuspendCounter == 0)
                {
                    ObjectDeletedEvent(this, args);
                }
                else
                {
                    m_SuspendedEvents.Enqueue(new KeyValuePair<DomainGridObjectEventHandler, DomainGridObjectEventArgs>(ObjectDeletedEvent, args));
                }
            }
        }
        #endregion

        #region Implementation of IClipboardSource
        /// <summary>
        /// Fills the IDataObject of the clipboard for Copy action.
        /// </summary>
        /// <param name="formatterCache">The IFormatterCache to be used</param>
        /// <param name="byRef">true if the data should be provided by reference, false - by value</param>
        public virtual void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {

        }

        /// <summary>
        /// Fills the IDataObject of the clipboard for Cut action.
        /// </summary>
        /// <param name="formatterCache">The IFormatterCache to be used</param>
        /// <param name="byRef">true if the data should be provided by reference, false - by value</param>
        public virtual void ProvideCutData(IFormatterCache formatterCache, bool byRef)
        {

        }

        /// <summary>
        /// Handles the DoBeginDrag action.
        /// It may call DoDragDrop to start the drag and drop process.
        /// </summary>
        /// <param name="formatterCache">The IFormatterCache to be used</param>
        /// <returns>one of the DragDropEffects settings</returns>
        public virtual DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
        {
            return DragDropEffects.None;
        }

        /// <summary>
        /// Determines, if the instance is a valid target for Cut action.
        /// Propagates the call to enclosed <see cref="IClipboardContentProvider"/>, if no own IClipboardContentProvider is set.
        /// </summary>
        public virtual bool CanCut
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current instance can be copied into the clipboard.
        /// Propagates the call to enclosed <see cref="IClipboardContentProvider"/>, if no own IClipboardContentProvider is set.
        /// </summary>
        public virtual bool CanCopy
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>
        /// A service object of type serviceType that is implemented by the object. 
        /// </returns>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IClipboardSource))
                return this;

            return null;
        }
        #endregion


        #region Implementation of IDisposable

        /// <summary>
        /// Dispose redirection
        /// </summary>
        /// <param name="disposing">did you already dispose?</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Dropping the browser reference is the only cleanup here; derived lines detach
                // their node events before calling this.
                Control = null;
            }
        }

        /// <summary>
        /// Call base class implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
