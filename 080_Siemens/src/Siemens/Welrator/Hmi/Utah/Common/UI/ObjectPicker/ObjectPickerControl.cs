/*
 * Implements a drop-down picker that fills a flat tree view with HMI objects of the supported
 * types and reports the chosen one as its value. Start stores the contexts, applies the incoming
 * value, rebuilds the nodes through DoStart and InitList, highlights the match and sizes the
 * control, while End clears the selection. GetSelectionListEvent can replace the object query and
 * ItemInListTestEvent filters items. A click or Return stores the node under the cursor or the
 * highlighted node and closes the drop-down through the editor service. ObjectPickerTreeView
 * raises Click for clicks beside a node's text.
 */
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
namespace Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker
{
    /// <summary>
    /// Every PickerNode's Tag holds the object it stands for, or nothing for text-only nodes such
    /// as the empty item and the error items; SelectedObject reads only that Tag.
    /// </summary>
    public class ObjectPicker : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IHmiUITypeEditorControl
    {
        public delegate void GetSelectionListEventHandler(object sender, GetSelectionListEventArgs args);
        public delegate void ItemInListTestEventHandler(object sender, ItemInListTestEventArgs args);

        /// <summary>
        /// Raised once per supported type from InitList; a handler that sets Enumerator replaces
        /// the manager-host query, and only the first supported type is then processed.
        /// </summary>
        public event GetSelectionListEventHandler GetSelectionListEvent;
        /// <summary>
        /// Raised for each enumerated item before its node is built; Result starts false, so a
        /// handler must set it true to keep the item, and with several handlers only the last value
        /// written counts.
        /// </summary>
        public event ItemInListTestEventHandler ItemInListTestEvent;

        #region Construction
        public ObjectPicker()
        {
            InitBase(null);
        }
        public ObjectPicker(Type[] supportedTypes)
        {
            InitBase(supportedTypes);
        }
        /// <summary>
        /// Node texts come from the named property instead of the object's Name, and objects are
        /// queried in "Name ASC" order; the other constructors leave the property name empty and
        /// the sort order null.
        /// </summary>
        public ObjectPicker(Type[] supportedTypes, string PropertyName)
        {
            InitBase(supportedTypes);
            this.strPropertyName = PropertyName;
            this.SortOrder = "Name ASC";
        }
        #endregion

        #region Properties
        public bool AllowEmptyItem { get { return allowEmptyItem; } set { allowEmptyItem = value; } }
        /// <summary>
        /// When empty or null, GetEmptyItemString asks the edited instance for its undefined-value
        /// text instead.
        /// </summary>
        public string EmptyItemString { get; set; }
        /// <summary>
        /// Reads the current node's Tag: an HMI object is returned as its handle, any other tag as
        /// it is, and a text-only node such as the empty item gives null.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (selectedObject != null)
                {
                    IHmiObject hmiObject = selectedObject.Tag as IHmiObject;
                    if (hmiObject != null)
                        return hmiObject.Handle;
                    return selectedObject.Tag;
                }
                else
                    return null;
            }
            // Handles are resolved through Context, so without a context they are treated like
            // other non-HMI values. An HMI object reuses a matching root node or gets a detached
            // node named after it. Any other non-null value becomes a text node labelled by its
            // ToString, but only when nothing is selected yet; assigning null changes nothing,
            // which is why End clears the field first.
            set
            {
                IHmiObject hmiObject = null;
                if (value is HmiObjectHandle)
                {
                    if (this.Context != null)
                        hmiObject = ((HmiObjectHandle)value).GetHmiObject(Context);
                }
                else
                {
                    hmiObject = value as IHmiObject;
                }
                if (hmiObject != null)
                {
                    this.selectedObject = SelectNode(hmiObject);
                    if (this.selectedObject == null)
                        this.selectedObject = new PickerNode(hmiObject);
                }
                if ((this.selectedObject == null) && (value != null))
                    this.selectedObject = new PickerNode(value.ToString(), value);
            }
        }
        public Type[] SupportedTypes { get { return supportedTypes; } set { supportedTypes = value; } }
        public IHmiFolder StartFolder { get; set; }
        /// <summary>
        /// Upper limit of rows shown before the tree scrolls; setting it resizes the control at
        /// once, and InitBase sets it to 20.
        /// </summary>
        public int MaxVisibleCount
        {
            get
            {
                return maxVisibleCount;
            }
            set
            {
                maxVisibleCount = value;
                AdjustControlHeight();
            }
        }
        public string SortOrder
        {
            get
            {
                return sortOrder;
            }
            set
            {
                sortOrder = value;
            }
        }
        #endregion

        #region IHmiUITypeEditorControl members

        /// <summary>
        /// The tree view once InitializeComponent has added it as the first child, otherwise the
        /// picker itself.
        /// </summary>
        public virtual System.Windows.Forms.Control BaseControl
        {
            get
            {
                System.Windows.Forms.Control result = this;
                if (this.Controls.Count > 0)
                {
                    result = this.Controls[0];
                }
                return result;
            }
        }

        /// <summary>
        /// Same choice as BaseControl, wrapped in a one-element array.
        /// </summary>
        public virtual System.Windows.Forms.Control[] BaseControls
        {
            get
            {
                System.Windows.Forms.Control[] result = new System.Windows.Forms.Control[1];
                result[0] = this;

                if (this.Controls.Count > 0)
                {
                    result[0] = this.Controls[0];
                }
                return result;
            }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Delegates to SelectedObject, so reads give handles for HMI objects and writes accept
        /// handles or objects.
        /// </summary>
        public virtual object Value
        {
            get
            {
                return SelectedObject;
            }
            set
            {
                SelectedObject = value;
            }
        }

        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get { return propertyDescriptor; }
            set { propertyDescriptor = value; }
        }

        /// <summary>
        /// Value is applied before the nodes are rebuilt, so its lookup searches the previous nodes
        /// and usually yields a detached node; after DoStart refills the tree, the lookup by Tag
        /// highlights the real node, matching by reference only.
        /// </summary>
        public virtual void Start(ITypeDescriptorContext typeContext, IContext context, System.Object value)
        {
            this.context = context;
            this.typeContext = typeContext;

            // If no value is specified, still generate valid list and clears selection
            this.Value = value;

            // BeginUpdate and the wait cursor cover the rebuild, which may query many objects; the
            // cursor is restored even if building throws.
            internalTreeView.BeginUpdate();
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                internalTreeView.Nodes.Clear();
                DoStart();
                if (selectedObject != null)
                    SelectNode(selectedObject.Tag);
                // Height is recomputed because the node count has just changed.
                AdjustControlHeight();
            }
            finally
            {
                Cursor.Current = currentCursor;
            }
            internalTreeView.EndUpdate();
        }

        /// <summary>
        /// selectedObject is cleared before Value is set to null because assigning null does not
        /// clear the selection on its own.
        /// </summary>
        public virtual void End()
        {
            selectedObject = null;
            typeContext = null;
            Value = null;
        }

        #endregion

        public virtual void FocusInternal()
        {
            Focus();
        }

        #region  IHmiUITypeEditorControl helper properties

        public IContext Context
        {
            get { return context; }
            set { context = value; }
        }

        protected IContext context;

        public bool AutoHeight
        {
            get { return autoHeight; }
            set { autoHeight = value; }
        }

        public virtual bool RequireAdditionalEditor
        {
            get { return false; }
        }

        /// <summary>
        /// The flag drops a nested call made while ValueChanged handlers run, so a handler that
        /// triggers this again does not recurse; the flag is reset even if a handler throws.
        /// </summary>
        public virtual void OnValueChanged(object sender, System.EventArgs args)
        {
            if (inOnValueChanged == false)
            {
                inOnValueChanged = true;
                try
                {
                    if (ValueChanged != null)
                    {
                        ValueChanged(sender, args);
                    }
                }
                finally
                {
                    inOnValueChanged = false;
                }
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Unhooks Click before disposing the tree view and nulls the field, so later SelectNode
        /// and AdjustControlHeight calls, which check for null, do nothing and a second Dispose
        /// skips this block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (internalTreeView != null))
            {
                internalTreeView.Click -= new EventHandler(internalTreeView_Click);
                internalTreeView.Dispose();
                internalTreeView = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The flag guards re-entry when base key handling routes back here. Return takes the
        /// highlighted node, if any, then closes the drop-down.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (inProcessDialogKey == false)
            {
                inProcessDialogKey = true;
                try
                {
                    if (keyData == Keys.Return)
                    {
                        if (internalTreeView.SelectedNode != null)
                            selectedObject = internalTreeView.SelectedNode as PickerNode;
                        CloseEditor();
                        return true;
                    }
                    else
                        return base.ProcessDialogKey(keyData);
                }
                finally
                {
                    inProcessDialogKey = false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Recomputes the height on every layout pass before the base layout runs.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs lEvent)
        {
            AdjustControlHeight();
            base.OnLayout(lEvent);
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Builds one node per accepted item, in enumeration order, across the supported types in
        /// array order; for SupportedTypes {A, B} with no handlers, A's nodes come first, then B's.
        /// Returns an empty list when there is no context, manager host or type array.
        /// </summary>
        protected virtual ArrayList InitList()
        {
            PickerNode n;
            ArrayList list = new ArrayList();

            if (context != null)
            {
                IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
                if ((managerHost != null) && (supportedTypes != null))
                {
                    foreach (Type supportedType in supportedTypes)
                    {
                        if (supportedType != null)
                        {
                            IHmiObjects hmiObjects = managerHost[supportedType];
                            if (hmiObjects != null)
                            {
                                // A fresh query enumerator over this type's objects, ordered by
                                // SortOrder, is created for each type.
                                MemberSelector selector = Selector.Create(null, SortOrder);
                                HmiObjectQueryEnumerator queryEnumerator = new HmiObjectQueryEnumerator(hmiObjects, selector);
                                try
                                {
                                    GetSelectionListEventArgs args = new GetSelectionListEventArgs(null);
                                    if (GetSelectionListEvent != null)
                                        GetSelectionListEvent(this, args);
                                    // ownList records whether a handler supplied its own
                                    // enumerator, before the default one is filled in.
                                    bool ownList = (args.Enumerator != null);
                                    if (args.Enumerator == null)
                                        args.Enumerator = queryEnumerator;
                                    if (args.GetEnumerator() != null)
                                    {
                                        // foreach works through the public GetEnumerator of the
                                        // args; each element is cast to IHmiObject, so a supplied
                                        // enumerator must yield HMI objects or null.
                                        foreach (IHmiObject hmiObject in args)
                                        {

                                            if (ItemInListTestEvent != null)
                                            {
                                                ItemInListTestEventArgs itemInEventArgs = new ItemInListTestEventArgs(hmiObject);
                                                ItemInListTestEvent(this, itemInEventArgs);
                                                if (!itemInEventArgs.Result)
                                                    continue;   // Skip item.
                                            }


                                            // A null item becomes a blank node without a Tag.
                                            if (hmiObject != null)
                                            {
                                                n = null;
                                                try
                                                {
                                                    // With a property name, the node text is that
                                                    // property's value: strings are used directly, other
                                                    // types go through the property's converter with the
                                                    // type context.
                                                    if (strPropertyName != string.Empty)
                                                    {
                                                        PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(hmiObject)[strPropertyName];
                                                        if (prop != null)
                                                        {
                                                            object value = prop.GetValue(hmiObject);
                                                            if (value is string) // if type of property is string no converter for conversion is needed
                                                            {
                                                                n = new PickerNode((string)value, hmiObject);
                                                            }
                                                            else  // otherwise use the converter of the property
                                                            {
                                                                TypeConverter converter = prop.Converter;
                                                                if ((converter != null) && (converter.CanConvertTo(typeof(string))))
                                                                {
                                                                    n = new PickerNode(converter.ConvertTo(typeContext, null, value, typeof(string)) as string, hmiObject);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (OutOfMemoryException) { throw; } // Unrecoverable
                                                catch (StackOverflowException) { throw; } // Unrecoverable
                                                catch // All other (such as NotImplementedException): keep going...
                                                {
                                                }
                                                finally
                                                {
                                                    // The finally guarantees a node for each non-null
                                                    // object: if the property lookup failed, threw or
                                                    // gave no node, the object's Name is used.
                                                    if (n == null) // Use default Hmi Name
                                                        n = new PickerNode(hmiObject);
                                                }
                                            }
                                            else
                                                n = new PickerNode("");
                                            if (n != null)
                                            {
                                                list.Add(n);
                                            }
                                        }
                                        // A handler-supplied enumerator stands on its own, so the
                                        // remaining supported types are not queried.
                                        if (ownList)
                                            break;
                                        continue;
                                    }
                                }
                                finally
                                {
                                    // Only the enumerator built here is disposed; an enumerator
                                    // from a handler is left alone.
                                    if (queryEnumerator != null)
                                    {
                                        queryEnumerator.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Re-entry guard for OnValueChanged.
        /// </summary>
        Boolean inOnValueChanged;

        /// <summary>
        /// Looks only at root nodes and compares Tags by reference; on a match it also makes that
        /// node the tree's selection. Returns null when there is no tree, the argument is null or
        /// nothing matches.
        /// </summary>
        protected virtual PickerNode SelectNode(object hmiObject)
        {
            if ((internalTreeView != null) && (hmiObject != null))
            {
                foreach (PickerNode node in internalTreeView.Nodes)
                {
                    if (node.Tag == hmiObject)
                    {
                        this.internalTreeView.SelectedNode = node;
                        return node;
                    }
                }
                return null;
            }
            else
                return null;
        }

        bool autoHeight;
        string sortOrder;

        /// <summary>
        /// Fills the cleared tree: the empty item first when allowed, then the InitList nodes; a
        /// missing context or type array adds one error node instead, the context check winning
        /// when both are missing. A context without a manager host yields no items and no error
        /// node.
        /// </summary>
        protected virtual void DoStart()
        {
            if (allowEmptyItem)
            {
                internalTreeView.Nodes.Add(new PickerNode(GetEmptyItemString()));
            }
            if ((context != null) && (supportedTypes != null))
            {
                ArrayList list = InitList();
                if (list != null)
                {
                    foreach (object item in list)
                    {
                        PickerNode node = item as PickerNode;
                        if (node != null)
                        {
                            node.ExpandAll();
                            internalTreeView.Nodes.Add(node);
                        }
                    }
                }
            }
            else if (context == null)
            {
                // Add an error item...
                PickerNode node = new PickerNode("Error: missing UTAH Context");
                internalTreeView.Nodes.Add(node);
            }
            else if (supportedTypes == null)
            {
                // Add an error item...
                PickerNode node = new PickerNode("Error: no types assigned to SupportedTypes");
                internalTreeView.Nodes.Add(node);
            }
            // Highlights the node whose Tag is the current HMI object; a non-HMI tag casts to null
            // and selects nothing.
            if (selectedObject != null)
                SelectNode(selectedObject.Tag as IHmiObject);
        }

        /// <summary>
        /// Closes the editor drop-down through the editor service from the type context; without a
        /// type context or service nothing happens.
        /// </summary>
        protected virtual void CloseEditor()
        {
            if (this.typeContext != null)
            {
                IWindowsFormsEditorService wfes = this.typeContext.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if (wfes != null)
                {
                    wfes.CloseDropDown();
                }
            }
        }

        /// <summary>
        /// Sizes the control to whole rows. With maxVisibleCount 20, 25 root nodes show 20 rows and
        /// scroll, and 3 root nodes show 3 rows that scroll only if expanded children raise the
        /// total count above 3. No nodes still show one row. With an ItemHeight of 16, 3 rows give
        /// a height of 48.
        /// </summary>
        protected virtual void AdjustControlHeight()
        {
            if (internalTreeView != null)
            {
                if (internalTreeView.Nodes.Count > maxVisibleCount)
                {
                    visibleCount = maxVisibleCount;
                    internalTreeView.Scrollable = true;
                }
                else
                {
                    visibleCount = internalTreeView.Nodes.Count;
                    if (internalTreeView.GetNodeCount(true) > visibleCount)
                        internalTreeView.Scrollable = true;
                    else
                        internalTreeView.Scrollable = false;
                }
                if (visibleCount < 1)
                {
                    visibleCount = 1;
                    internalTreeView.Scrollable = false;
                }
                this.Height = (internalTreeView.ItemHeight * visibleCount);
            }
        }

        /// <summary>
        /// The cursor is converted with the picker's PointToClient yet hit-tested on the tree view;
        /// this lines up because the tree fills the picker without a border. A click on empty space
        /// finds no node and leaves the drop-down open, and inClick drops nested calls.
        /// </summary>
        protected virtual void internalTreeView_Click(Object sender, System.EventArgs e)
        {
            if (inClick == false)
            {
                inClick = true;
                try
                {
                    Point curpos;
                    curpos = this.PointToClient(System.Windows.Forms.Cursor.Position);

                    PickerNode node = internalTreeView.GetNodeAt(curpos.X, curpos.Y) as PickerNode;
                    if (node != null)
                    {
                        selectedObject = node;
                        CloseEditor();
                    }
                }
                finally
                {
                    inClick = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// A non-empty EmptyItemString wins; otherwise the edited instance, or the BaseHmiObject of
        /// an HMI instance, supplies its undefined-value text for the edited property's name. A
        /// null result becomes an empty string.
        /// </summary>
        protected string GetEmptyItemString()
        {
            string result = EmptyItemString;
            if (result == string.Empty || result == null)
            {
                if (typeContext != null)
                {
                    object instance = typeContext.Instance;
                    PropertyDescriptor pd = typeContext.PropertyDescriptor;
                    if (pd != null)
                    {
                        string propertyName = pd.Name;
                        if (instance is IHmiObject)
                        {
                            if ((instance as IHmiObject).BaseHmiObject is IHmiObjectResources)
                            {
                                result = ((instance as IHmiObject).BaseHmiObject as IHmiObjectResources).GetUndefinedString(propertyName);
                            }
                        }
                        else if (instance is IHmiObjectResources)
                        {
                            result = (instance as IHmiObjectResources).GetUndefinedString(propertyName);
                        }
                    }
                }
            }
            if (result == null)
                result = string.Empty;
            return result;
        }

        /// <summary>
        /// Creates the tree view as the only child, docked to fill and shown without lines,
        /// plus/minus buttons or root lines, so items appear as a flat list; BaseControl relies on
        /// it being Controls[0].
        /// </summary>
        private void InitializeComponent()
        {
            this.internalTreeView = new ObjectPickerTreeView();
            this.SuspendLayout();
            // 
            // this
            // 
            this.Size = new System.Drawing.Size(120, 100);
            // 
            // internalTreeView
            // 
            this.internalTreeView.Size = new System.Drawing.Size(120, 100);
            this.internalTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.internalTreeView.FullRowSelect = true;
            this.internalTreeView.HideSelection = false;
            this.internalTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.internalTreeView.ImageIndex = -1;
            this.internalTreeView.Name = "internalTreeView";
            this.internalTreeView.SelectedImageIndex = -1;
            this.internalTreeView.ShowLines = false;
            this.internalTreeView.ShowPlusMinus = false;
            this.internalTreeView.ShowRootLines = false;
            this.internalTreeView.TabIndex = 0;
            this.internalTreeView.Click += new System.EventHandler(this.internalTreeView_Click);
            this.internalTreeView.Font = FontMetrics.DefaultFont;
            this.Controls.Add(this.internalTreeView);

            this.Name = "ObjectPicker";
            this.ResumeLayout(false);
        }

        #region Fields
        protected System.Windows.Forms.TreeView internalTreeView;
        protected bool allowEmptyItem;
        /// <summary>
        /// Node of the current choice; it may be detached from the tree, and its Tag is the value.
        /// </summary>
        protected PickerNode selectedObject;
        protected Type[] supportedTypes;
        protected ITypeDescriptorContext typeContext;
        /// <summary>
        /// Rows the control is currently sized for; at least one after AdjustControlHeight.
        /// </summary>
        protected int visibleCount;
        protected int maxVisibleCount;
        /// <summary>
        /// Re-entry guard for internalTreeView_Click.
        /// </summary>
        protected bool inClick;
        protected bool inProcessDialogKey;
        protected PropertyDescriptor propertyDescriptor;
        /// <summary>
        /// Property whose value becomes the node text; empty means the object's Name is used.
        /// </summary>
        private string strPropertyName = string.Empty;
        #endregion
        /// <summary>
        /// Sets the defaults shared by all constructors, including the 20-row limit, and creates
        /// the child tree view last.
        /// </summary>
        void InitBase(Type[] supportedTypes)
        {
            allowEmptyItem = false;
            EmptyItemString = string.Empty;
            selectedObject = null;
            this.supportedTypes = supportedTypes;
            StartFolder = null;
            this.context = null;
            visibleCount = 1;
            maxVisibleCount = 20;
            InitializeComponent();
        }

        /// <summary>
        /// Tree node whose Tag carries the picked object; the HMI-object constructor uses the
        /// object's Name as text and turns a null object into an empty node without a Tag.
        /// </summary>
        protected class PickerNode : TreeNode
        {
            public PickerNode()
            {
            }

            public PickerNode(string text)
                : base(text)
            {
            }
            public PickerNode(IHmiObject hmiObject)
            {
                if (hmiObject != null)
                {
                    base.Text = hmiObject.Name;
                    Tag = hmiObject;
                }
            }
            public PickerNode(string text, object tag)
                : base(text)
            {
                Tag = tag;
            }
        }


        #region SelectionList
        /// <summary>
        /// Not derived from EventArgs; its GetEnumerator lets InitList run foreach over it
        /// directly. An Enumerator left null means the default query is used.
        /// </summary>
        public class GetSelectionListEventArgs
        {
            #region Properties
            IEnumerator enumerator;
            public IEnumerator Enumerator { get { return enumerator; } set { enumerator = value; } }
            #endregion
            #region Methods
            public IEnumerator GetEnumerator()
            {
                return enumerator;
            }
            #endregion
            public GetSelectionListEventArgs(IEnumerator enumerator)
            {
                this.enumerator = enumerator;
            }
        }
        #endregion

        #region ItemInListTestEventArgs
        /// <summary>
        /// Result defaults to false, so an item stays out of the list unless a handler sets it
        /// true.
        /// </summary>
        public class ItemInListTestEventArgs : EventArgs
        {
            #region Properties
            object item;
            public object Item { get { return item; } }

            Boolean result;
            public Boolean Result { get { return result; } set { result = value; } }
            #endregion
            #region Construction
            public ItemInListTestEventArgs(object item)
            {
                this.item = item;
            }
            #endregion

        }
        #endregion
    }

    #region ObjectPickerTreeView
    /// <summary>
    /// Tree view that also raises Click when a full-row click lands beside a node's text.
    /// </summary>
    public class ObjectPickerTreeView : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView
    {
        // A struct to unmarshal the NM_TREEVIEW notification
        [StructLayout(LayoutKind.Sequential)]
        private struct NMHDR
        {
            /// <summary>
            /// Fields follow the Win32 NMHDR header in order with sequential layout, so
            /// PtrToStructure can read the notification header.
            /// </summary>
            public IntPtr hWndFrom;
            public IntPtr idFrom;
            public uint code;
        }

        // used with the TVM_HITTEST command
        [StructLayout(LayoutKind.Sequential)]
        private struct TV_HITTESTINFO
        {

            /// <summary>
            /// Mirrors TVHITTESTINFO: the client point goes in, and the hit flags and item handle
            /// are written back by the hit test.
            /// </summary>
            public int pt_x;
            public int pt_y;
            public uint flags;
            public IntPtr hItem;
        }

        public ObjectPickerTreeView()
            : base()
        { }

        protected override void WndProc(ref Message msg)
        {
            uint TVHT_ONITEMRIGHT = 0x00000020;
            const uint NM_CLICK = 0xFFFFFFFE;
            const int TV_FIRST = 0x1100;
            // WinForms reflects WM_NOTIFY back to the sending control as WM_REFLECT + WM_NOTIFY,
            // so this sees the tree view's own notifications, and only while FullRowSelect is on.
            if (this.FullRowSelect && (msg.Msg == (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages.WM_REFLECT + (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages.WM_NOTIFY))
            {
                try
                {
                    System.IntPtr pNMHDR = msg.LParam;

                    NMHDR nmhdr = new NMHDR();
                    nmhdr.code = 0;
                    nmhdr.hWndFrom = IntPtr.Zero;
                    nmhdr.idFrom = IntPtr.Zero;
                    // A zero LParam carries no header, so the message goes straight on to the
                    // base.
                    if (pNMHDR != IntPtr.Zero)
                    {
                        nmhdr = (NMHDR)Marshal.PtrToStructure(pNMHDR, nmhdr.GetType());
                        if (nmhdr.code == NM_CLICK)
                        {
                            Point ptCursor = System.Windows.Forms.Cursor.Position;
                            ptCursor = this.PointToClient(ptCursor);


                            TV_HITTESTINFO tvhitinfo = new TV_HITTESTINFO();
                            tvhitinfo.flags = 0;
                            tvhitinfo.hItem = IntPtr.Zero;
                            tvhitinfo.pt_x = ptCursor.X;
                            tvhitinfo.pt_y = ptCursor.Y;

                            IntPtr tvhitinfoPtr = IntPtr.Zero;
                            // The hit test needs the structure in unmanaged memory; it is copied
                            // in, sent, and read back for the flags.
                            tvhitinfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(tvhitinfo.GetType()));
                            Marshal.StructureToPtr(tvhitinfo, tvhitinfoPtr, true);

                            // TV_FIRST + 17 is TVM_HITTEST; the result is the handle of the item
                            // hit, zero when no item is under the point.
                            int treeitem = (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.User32.SendMessage(this.Handle, (Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages)(TV_FIRST + 17), 0, tvhitinfoPtr);

                            tvhitinfo = (TV_HITTESTINFO)Marshal.PtrToStructure(tvhitinfoPtr, tvhitinfo.GetType());



                            // Click is raised only when an item was hit in the area right of its
                            // text, which the picker then turns into a selection.
                            if ((treeitem != 0) && ((tvhitinfo.flags & TVHT_ONITEMRIGHT) != 0))
                            {
                                base.OnClick(System.EventArgs.Empty);
                            }

                            Marshal.FreeHGlobal(tvhitinfoPtr);
                        }
                    }
                }
                catch (OutOfMemoryException) { throw; } // Unrecoverable
                catch (StackOverflowException) { throw; } // Unrecoverable
                catch (System.Exception)
                {
                }
            }

            // Base processing runs for every message, handled or not, so default tree view
            // behaviour is kept; other exceptions above are swallowed so this line is still
            // reached.
            base.WndProc(ref msg);
        }
    }
    #endregion
}
