using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
    /// <summary>
    /// Implements a type editor for the failsafe object picker.
    /// </summary>
    internal class FailsafeTypeEditor : UITypeEditorBase, IDisposable
    {
        /// <summary>
        /// Ref to the WorkingContext
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// The controller target
        /// </summary>
        private readonly ICoreObject m_ControllerTarget;

        /// <summary>
        /// Ref to the PropertyAdapter
        /// </summary>
        private readonly IPropertyAdapter m_PropertyAdapter;

        /// <summary>
        /// When true, the picker offers a none entry as its first root node.
        /// </summary>
        private readonly bool m_IncludeNoneNode;

        /// <summary>
        /// Ref to the object picker control
        /// </summary>
        private FailsafeUITypeEditorControl m_FailsafeUITypeEditorControl;

        /// <summary>
        /// Represents the dialog result of the type editor.
        /// </summary>
        private System.Windows.Forms.DialogResult m_DialogResult;

        /// <summary>
        /// Indicates if we are in Ok button click. That is needed to access Value from outside the control
        /// </summary>
        private bool m_InsideSecondValidation;

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeTypeEditor"/> class.
        /// </summary>
        /// <param name="workingContext">workingContext reference</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="includeNoneNode">true if the none node should be shown, false otherwise.</param>
        public FailsafeTypeEditor(IWorkingContext workingContext, ICoreObject controllerTarget, IPropertyAdapter propertyAdapter, bool includeNoneNode)
        {
            // The constructor only stores its arguments; the hosted control is built later in
            // HostedControl, each time the drop down opens.
            m_WorkingContext = workingContext;
            m_ControllerTarget = controllerTarget;
            m_PropertyAdapter = propertyAdapter;
            m_IncludeNoneNode = includeNoneNode;
            m_InsideSecondValidation = false;
        }

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Only the explicit IDisposable path exists; the class has no finalizer, so
            // Dispose(false) is never called.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the standard values of the property adapter.
        /// </summary>
        /// <value>The standard values, or <c>null</c> if the property adapter has none.</value>
        private IStandardValues IStandardValues
        {
            // Standard values are optional; without them the filter list below is empty.
            get { return m_PropertyAdapter as IStandardValues; }
        }

        /// <summary>
        /// Filter for the standard value (only core objects are put into the list to show it
        /// </summary>
        private List<ICoreObject> FilteredCoreObjects
        {
            get
            {
                var coreObjectsList = new List<ICoreObject>();
                // Are standard values available?
                if (IStandardValues != null)
                {
                    // Get standard values
                    foreach (var item in IStandardValues.GetStandardValues())
                    {
                        // Each standard value is reduced to one core object: directly, through the
                        // block's business logic object, or as the first entry of a collection.
                        var coreObject = item as ICoreObject;
                        if (coreObject != null)
                        {
                            coreObjectsList.Add(coreObject);
                        }
                        else
                        {
                            var block = item as IBlock;
                            if (block != null)
                            {
                                coreObjectsList.Add(((IBusinessLogicObject)block).CoreObject);
                            }
                            else
                            {
                                var collection = item as ICoreObjectCollection;
                                if (collection != null)
                                {
                                    var coreObjectCollection = collection;
                                    // Empty collections add nothing, and every collection is
                                    // disposed here, whether or not it contributed an entry.
                                    if (((System.Collections.ICollection)coreObjectCollection).Count > 0)
                                    {
                                        coreObjectsList.Add(coreObjectCollection[0]);
                                    }
                                    ((IDisposable)coreObjectCollection).Dispose();
                                }
                            }
                        }

                    }
                }
                // A new list is built on every read, so each opening of the picker evaluates the
                // standard values again.
                return coreObjectsList;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is within second validation. That is checked by the block call editor/ logic part 
        /// which is triggered from ok cli of object picker
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is inside second validation; otherwise, <c>false</c>.
        /// </value>
        public bool InsideSecondValidation
        {
            get
            {
                return m_InsideSecondValidation;
            }
        }

        #endregion
        /// <summary>
        /// Releases unmanaged and optionally managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // Dispose and PerformCleanUp both dispose and null the control, so calling either
            // twice, or both, does no harm.
            if (disposing)
            {
                if (m_FailsafeUITypeEditorControl != null)
                {
                    m_FailsafeUITypeEditorControl.Dispose();
                    m_FailsafeUITypeEditorControl = null;
                }
            }
        }

        /// <summary>
        /// Closes the editor.
        /// </summary>
        public void CloseEditor()
        {
            // The dialog result must be read before the base class closes the editor, because
            // closing goes on to reset it to Cancel.
            m_DialogResult = ((IFailsafeUITypeEditorControl)m_FailsafeUITypeEditorControl).DialogResult;
            // The call of IBlockCallEditor_Logic::AcknowledgeEditedValue will RESET the DialogResult to Cancel. That happens in acknowledgeArea.Enter
            // event cb.
            // So we have to check it here ourself and set m_InsideSecondValidation to true so that the value can be got out of this typeEditor
            if (m_DialogResult == DialogResult.OK)
            {
                // The flag stays true until PerformCleanUp, so callers can still read the
                // confirmed value after the reset.
                m_InsideSecondValidation = true;
            }
            base.CloseEditor(this, EventArgs.Empty);
        }

        #region Overrides of UITypeEditorBase

        /// <summary>
        /// Creates the hosted control for the typeEditor.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: Here is the only place where type editor should be instantiated to allow for inheritance.
        /// </remarks>
        protected override Control HostedControl(object currentSelectedObject)
        {
            // A new control is created each time, with the current property value as the initial
            // selection.
            m_FailsafeUITypeEditorControl = new FailsafeUITypeEditorControl(m_WorkingContext, FilteredCoreObjects, m_PropertyAdapter.PropertyValue, m_ControllerTarget, this, m_IncludeNoneNode);
            return m_FailsafeUITypeEditorControl;
        }

        /// <summary>
        /// Performs cleanup logic during control transition.
        /// </summary>
        protected override void PerformCleanUp()
        {
            // Clearing the flag here ensures a later Cancel cannot see the confirmation from an
            // earlier OK.
            m_InsideSecondValidation = false;
            if (m_FailsafeUITypeEditorControl != null)
            {
                m_FailsafeUITypeEditorControl.Dispose();
                m_FailsafeUITypeEditorControl = null;
            }
        }

        /// <summary>
        /// Gets the value selected in the HostedControl.
        /// </summary>
        protected override object Value
        {
            get
            {
                // The new value is returned only after OK with a block actually selected;
                // otherwise the current property value is returned unchanged.
                if (m_FailsafeUITypeEditorControl != null && m_DialogResult == DialogResult.OK &&
                    ((IFailsafeUITypeEditorControl)m_FailsafeUITypeEditorControl).IsBlockSelected)
                {
                    return ((IFailsafeUITypeEditorControl)m_FailsafeUITypeEditorControl).SelectedObject;
                }

                return m_PropertyAdapter.PropertyValue;
            }
        }

        /// <summary>
        /// Gets the edit style used by the <see cref="System.Drawing.Design.UITypeEditor.EditValue(System.ComponentModel.ITypeDescriptorContext,System.IServiceProvider,object)"/> method.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Drawing.Design.UITypeEditorEditStyle"/> value that indicates the style of editor used by <see cref="System.Drawing.Design.UITypeEditor.EditValue(System.ComponentModel.ITypeDescriptorContext,System.IServiceProvider,object)"/>. If the <see cref="System.Drawing.Design.UITypeEditor"/> does not support this method, then <see cref="System.Drawing.Design.UITypeEditor.GetEditStyle"/> returns <see cref="System.Drawing.Design.UITypeEditorEditStyle"/>.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Gets a value indicating whether this editor is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public override bool Enabled
        {
            // The editor follows the adapter's read-only state on every read; the setter is
            // ignored, so it cannot be enabled from outside.
            get { return !m_PropertyAdapter.ReadOnly; }
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has an Acknowledge-Area.
        /// </summary>
        /// <value><c>true</c> if this instance has an Acknowledge-Area; otherwise, <c>false</c>.</value>
        protected override bool HasAcknowledgeArea
        {
            // The acknowledge area supplies the OK step that CloseEditor relies on to record the
            // dialog result.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is drop down resizable.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get { return false; }
        }
        #endregion
    }
}
