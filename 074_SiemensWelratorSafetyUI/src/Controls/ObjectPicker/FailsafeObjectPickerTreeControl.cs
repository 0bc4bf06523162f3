/*
 * A WinForms control that hosts a DomainGrid tree for picking a failsafe object. The grid is
 * configured from an XML meta file and fed by a context built from the constructor arguments.
 * After construction, the preselected object is scrolled into view and selected. RefreshData
 * toggles empty folders, reloads the grid through the named object factory, and reselects the
 * factory's current object. The command processor and the factory load lazily from the DLC
 * manager.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.DomainGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
    internal class FailsafeObjectPickerTreeControl : Siemens.Automation.UI.Controls.UserControl
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly IWorkingContext m_WorkingContext;
        private readonly List<ICoreObject> m_FilteredObjects;
        private readonly bool m_IncludeNoneNode;
        private readonly IFailsafeUITypeEditorControl m_FailsafeTypeEditor;
        private Siemens.Automation.DomainServices.DomainGrid.DomainGrid m_DomainGrid;
        private ILocalSelectionProvider m_LocalSelectionProvider;
        private IDomainGridContext m_ObjectPickerTreeViewContext;
        private IDomainGridObjectFactory m_DomainGridObjectFactory;
        private ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Read when the grid context is created and updated by RefreshData.
        /// </summary>
        private bool m_ShowEmptyFolder;

        private ICommandProcessor CommandProcessor
        {
            get
            {
                if (m_CommandProcessor == null)
                {
                    // If the loaded object is not an ICommandProcessor, "as" leaves the field
                    // null, so the load is tried again on the next access.
                    m_CommandProcessor = m_WorkingContext.DlcManager.Load(Dlcs.CommandProcessor, true) as ICommandProcessor;
                }
                return m_CommandProcessor;
            }
        }
        private IDomainGridObjectFactory DomainGridObjectFactory
        {
            get
            {
                if (m_DomainGridObjectFactory == null)
                {
                    // This key must match the string passed to RefreshData in the grid.
                    m_DomainGridObjectFactory = m_WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.UI.Controls.ObjectPicker.ObjectPickerTreeViewObjectFactory", true) as IDomainGridObjectFactory;
                }
                return m_DomainGridObjectFactory;
            }
        }
        public ILocalSelectionProvider LocalSelectionProvider => m_LocalSelectionProvider;

        public void RefreshData(bool showEmptyFolder)
        {
            // The context flag is set before the reload so that the factory builds the tree with
            // the new setting.
            m_ShowEmptyFolder = showEmptyFolder;
            m_ObjectPickerTreeViewContext.ShowEmptyFolder = showEmptyFolder;
            m_DomainGrid.InvokeAction("SetCurrentCell");
            m_DomainGrid.RefreshData("Siemens.Simatic.Safety.UI.Controls.ObjectPicker.ObjectPickerTreeViewObjectFactory");
            // The cast throws if the factory does not implement
            // IFailsafeDomainGridObjectSelection; when no core object is selected, nothing is
            // reselected.
            if (((IFailsafeDomainGridObjectSelection)DomainGridObjectFactory).SelectedObject is ICoreObject selectedObject)
            {
                SelectDomainGridObject(selectedObject);
            }
        }

        public FailsafeObjectPickerTreeControl(IWorkingContext workingContext, List<ICoreObject> filteredObjects, ICoreObject controllerTarget, ICoreObject selectedObject, bool showEmptyFolder, bool includeNoneNode, IFailsafeUITypeEditorControl failsafeTypeEditor)
        {
            m_WorkingContext = workingContext;
            m_FilteredObjects = filteredObjects;
            m_ControllerTarget = controllerTarget;
            m_ShowEmptyFolder = showEmptyFolder;
            m_IncludeNoneNode = includeNoneNode;
            m_FailsafeTypeEditor = failsafeTypeEditor;
            // InitializeComponent reads the fields assigned above to build the grid context, and
            // selection needs the finished grid, hence this order.
            InitializeComponent();
            SelectDomainGridObject(selectedObject);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // DisposeGrid runs before Dispose, and base.Dispose in the finally block runs even
                // if grid disposal throws.
                if (disposing && m_DomainGrid != null)
                {
                    m_DomainGrid.DisposeGrid();
                    m_DomainGrid.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// A false result from ConfigureGrid throws InvalidOperationException. The working context
        /// and context object are set before CreateGrid. The base control is added before
        /// DoOperation, and the selection provider is fetched last; it is null if the grid offers
        /// no such service.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            m_DomainGrid = new Siemens.Automation.DomainServices.DomainGrid.DomainGrid();
            string text = Path.Combine(PlatformEnvironment.MetaDirectory, "DomainGrid\\Simatic-Safety-UI-ObjectPicker-TreeView.xml");
            if (!m_DomainGrid.ConfigureGrid(text))
            {
                throw new InvalidOperationException("The xml meta file [DomainGrid\\Simatic-Safety-UI-ObjectPicker-TreeView.xml] is missing.");
            }
            m_DomainGrid.SetWorkingContext(m_WorkingContext);
            m_ObjectPickerTreeViewContext = new DomainGridContextBase(m_WorkingContext, m_ControllerTarget, m_FilteredObjects, m_ShowEmptyFolder, m_IncludeNoneNode, m_FailsafeTypeEditor);
            m_DomainGrid.SetContextObject(m_ObjectPickerTreeViewContext);
            m_DomainGrid.CreateGrid(null);
            Control baseControl = m_DomainGrid.GetBaseControl();
            baseControl.Dock = DockStyle.Fill;
            Controls.Add(baseControl);
            m_DomainGrid.DoOperation();
            baseControl.Name = "ObjectPickerTreeView";
            m_LocalSelectionProvider = (m_DomainGrid.GetService(typeof(ILocalSelectionProvider)) as ILocalSelectionProvider);
            Name = "FailsafeObjectPickerTreeControl";
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            ResumeLayout(false);
        }

        private void SelectDomainGridObject(ICoreObject selectedObject)
        {
            if (selectedObject == null)
            {
                return;
            }
            // The object is found by its Id; when it is not in the tree, nothing happens.
            IDomainGridObject domainGridObject = DomainGridObjectFactory.Lookup(m_ObjectPickerTreeViewContext, selectedObject.Id);
            if (domainGridObject != null)
            {
                // Builds a ScrollToGridItem command aimed at this grid's Description column, with
                // SetSelection passed as the string "True". The grid is focused before the command
                // runs.
                ICommand command = CommandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");
                command.CommandObjects = new ArrayList();
                command.Arguments = new NameObjectCollection();
                command.Arguments.Add("GridItem", domainGridObject);
                command.Arguments.Add("GridColumn", "Description");
                command.Arguments.Add("SetSelection", "True");
                command.CommandTarget = m_DomainGrid;
                m_DomainGrid.GetBaseControl().Focus();
                CommandProcessor.Execute(command);
            }
        }
    }
}
