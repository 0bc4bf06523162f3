using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.ObjectPicker;
using ObjectPickerManager = Siemens.Automation.FrameApplication.ObjectPicker.ObjectPickerManager;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// This class is used to do all the work about dropdown.
    /// </summary>
    internal class DropDownTypeEditor : UITypeEditorBase, IDisposable
    {
        /// <summary>
        /// The Abstract Adapter.
        /// </summary>
        private readonly AbstractAdapter m_AbstractAdapter;

        /// <summary>
        /// Gets or sets a value indicating whether has remove block browsable.
        /// </summary>
        public bool HasBlockRemoveBrowsable { get; set; }

        /// <summary>
        /// The Objectpicker context.
        /// </summary>
        private ObjectPickerContext m_ObjectPickerContext;

        /// <summary>
        /// The Object picker interface.
        /// </summary>
        private IObjectPicker m_ObjectPickerInterface;

        /// <summary>
        /// The Object picker control.
        /// </summary>
        private DropDownPicker m_ObjectPickerControl;

        /// <summary>
        /// Initializes the DropDownTypeEditor Class.
        /// </summary>
        /// <param name="abstractAdapter">The Adapter.</param>
        public DropDownTypeEditor(AbstractAdapter abstractAdapter)
        {
            this.m_AbstractAdapter = abstractAdapter;
            this.InitObjectPickerContext();
            this.InitObjectPickerInterface();
        }

        /// <summary>
        /// Method to initialize the ObjectPickerContext.
        /// </summary>
        private void InitObjectPickerContext()
        {
            // Switches off the picker's option to create new objects; only existing entries can be
            // chosen.
            var newOption = new ObjectPickerNewOption(false, null);
            this.m_ObjectPickerContext = new ObjectPickerContext
            {
                TreeOptions = ObjectPickerTreeOption.RelationBrowser | ObjectPickerTreeOption.NavigationView,
                NewOptions = newOption
            };
        }

        /// <summary>
        /// Method to initialize the ObjectPickerObject.
        /// </summary>
        private void InitObjectPickerInterface()
        {
            var objectPickerInterface = ObjectPickerManager.Instance().GetObjectPicker(this.m_ObjectPickerContext, this.m_AbstractAdapter.WorkingContext);
            // Starts with no selection so an earlier value is never preselected before the current
            // collection is known.
            objectPickerInterface.SelectedValue = null;
            this.m_ObjectPickerInterface = objectPickerInterface;
        }

        /// <summary>
        /// This method is used to set the RootCollection.
        /// </summary>
        /// <param name="browsableCollection">
        /// The browsable collection.
        /// </param>
        private void SetRootCollection(BrowsableCollection browsableCollection)
        {
            this.m_ObjectPickerContext.RootObjectCollection = browsableCollection;
        }

        /// <summary>
        /// The hosted control.
        /// </summary>
        /// <param name="currentSelectedObject">
        /// The current selected object.
        /// </param>
        /// <returns>The hosted control of the DropDownPicker</returns>
        protected override Control HostedControl(object currentSelectedObject)
        {
            // The collection is rebuilt on every open so the list reflects the adapter's current
            // root objects.
            var browsableCollection = new BrowsableCollection();

            var rootCollection = this.m_AbstractAdapter.GetRootCollection();

            // The "None" entry is added first, so it is always the top entry when enabled.
            if (this.HasBlockRemoveBrowsable)
            {
                var blockRemoveBrowsable = new BlockRemoveBrowsable(new BlockRemoveConnectionInfo());
                browsableCollection.Add(blockRemoveBrowsable);
            }

            foreach (var browsable in rootCollection)
            {
                browsableCollection.Add(browsable);
            }

            this.SetRootCollection(browsableCollection);

            // The control and its handlers are created only once; later openings reuse it, so
            // preselection and sizing reflect only the first opening.
            if (this.m_ObjectPickerControl == null)
            {
                this.TryToPreselectAdapterValue(browsableCollection);

                this.m_ObjectPickerControl = new DropDownPicker(this.m_ObjectPickerInterface, true, browsableCollection.Count, this.m_AbstractAdapter);
                this.m_ObjectPickerControl.TreeDoubleClick += this.OnTreeDoubleClick;
                this.m_ObjectPickerControl.TreeEnterKeyPressed += this.OnTreeEnterKeyPressed;
                this.m_ObjectPickerControl.OnOkay += this.OnOkay;
                this.m_ObjectPickerControl.OnCancel += this.OnCancel;
            }

            return this.m_ObjectPickerControl;
        }

        /// <summary>
        /// This method is used to try to preselect the Adapter value.
        /// </summary>
        /// <param name="browsableCollection">The browsable collection, where we query.</param>
        private void TryToPreselectAdapterValue(BrowsableCollection browsableCollection)
        {
            var actualValue = this.m_AbstractAdapter.PropertyValue;
            if (actualValue != null)
            {
                foreach (var browsable in browsableCollection)
                {
                    // Uses reference equality on object, so only the very same instance is
                    // preselected, not an equal one.
                    if (actualValue == browsable)
                    {
                        this.m_ObjectPickerInterface.SelectedValue = actualValue;
                        return;
                    }
                }
            }

            // Reached when there is no value or no matching instance, clearing any earlier
            // selection.
            this.m_ObjectPickerInterface.SelectedValue = null;
        }

        /// <summary>
        /// This method is used to do something, when pressed the Enter Key.
        /// </summary>
        /// <param name="sender">the source object.</param>
        /// <param name="e">the event parameter.</param>
        private void OnTreeEnterKeyPressed(object sender, ObjectPickerSelectionEventArgs e)
        {
            var treeSelection = e.TreeSelection;
            this.m_ObjectPickerControl.ObjectPickerInterface.SelectedValue = treeSelection;
            this.CloseEditor(sender, e);
        }

        /// <summary>
        /// This method is used to do something, when double click in Tree.
        /// </summary>
        /// <param name="sender">the source object.</param>
        /// <param name="e">the event parameter.</param>
        private void OnTreeDoubleClick(object sender, ObjectPickerSelectionEventArgs e)
        {
            var treeSelection = e.TreeSelection;
            this.m_ObjectPickerControl.ObjectPickerInterface.SelectedValue = treeSelection;
            this.CloseEditor(sender, e);
        }

        /// <summary>
        /// When press the ok button, it will trigger this method.
        /// </summary>
        /// <param name="sender">the source object.</param>
        /// <param name="e">the event parameter.</param>
        private void OnOkay(object sender, ObjectPickerSelectionEventArgs e)
        {
            var treeSelection = e.TreeSelection;
            this.m_ObjectPickerControl.ObjectPickerInterface.SelectedValue = treeSelection;
            this.CloseEditor(sender, e);
        }

        /// <summary>
        /// This method is used to do something, when clicked on the cancel button.
        /// </summary>
        /// <param name="sender">the source object.</param>
        /// <param name="e">the event parameter.</param>
        private void OnCancel(object sender, EventArgs e)
        {
            // Cancel restores the adapter's current value as the selection, so the Value read
            // after closing leaves the property unchanged.
            this.m_ObjectPickerControl.ObjectPickerInterface.SelectedValue = this.m_AbstractAdapter.PropertyValue;
            this.CloseEditor(sender, e);
        }

        /// <summary>
        /// This method is used to perform cleanup.
        /// </summary>
        protected override void PerformCleanUp()
        {
            if (this.m_ObjectPickerControl != null)
            {
                this.m_ObjectPickerControl.Dispose();
                // Nulled after disposal so the next opening builds a fresh control and attaches
                // its handlers again.
                this.m_ObjectPickerControl = null;
            }
        }

        /// <summary>
        /// Gets the value of Property.
        /// </summary>
        protected override object Value
        {
            // Throws NullReferenceException if read before the first opening or after cleanup,
            // since the control is then null.
            get { return this.m_ObjectPickerControl.ObjectPickerInterface.SelectedValue; }
        }

        /// <summary>
        /// Gets the editing style of the System.Drawing.Design.UITypeEditor.EditValue(System.ComponentModel.ITypeDescriptorContext,System.IServiceProvider,System.Object)
        /// method.
        /// </summary>
        /// <param name="context">Provides the System.ComponentModel.ITypeDescriptorContext interface that can be
        /// used to obtain additional context. This interface also acts as a callback mechanism to
        /// the System.Windows.Forms.PropertyGrid control, when the value object is edited in the
        /// designer.</param>
        /// <returns>
        /// A member of the enumeration that indicates the editing style of the editor.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// This member is used to check, whether there is a acknowledge area.
        /// </summary>
        protected override bool HasAcknowledgeArea
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This member is used to check, whether the drop down is resizable.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the DropDownTypeEditor is enabled.
        /// </summary>
        /// <value>true, if the DropDownTypeEditor is enabled; otherwise, false.</value>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This method is used to dispose the Object.
        /// </summary>
        public void Dispose()
        {
            // Unlike PerformCleanUp, the field is not cleared here, so the instance should not be
            // reused after disposal.
            if (this.m_ObjectPickerControl != null)
            {
                this.m_ObjectPickerControl.Dispose();
            }
        }
    }
}
