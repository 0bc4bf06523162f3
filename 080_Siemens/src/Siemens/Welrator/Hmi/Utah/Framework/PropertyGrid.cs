/*
 * Shows the properties of one selected object in two ways. PropertyGrid builds a custom grid with
 * a name column and a value column, rebuilding it from scratch on each InitializePropertyViewGrid
 * call. PropertyList wraps the Windows Forms property grid: setting SelectedObject captures the
 * object's type and context, and each change of the selected row passes that context to the row's
 * editor and converter. Both classes answer IUtahContext requests with themselves, expose the
 * captured context as Instance, and send component-change notifications through the cached editor
 * service when it also implements IComponentChangeService.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.ControlID;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public class PropertyGrid : System.Windows.Forms.UserControl, ITypeDescriptorContext, IServiceProvider
    {
        #region Constructor, destructor

        public PropertyGrid()
        {
            // Für die Unterstützung des Windows Forms-Designers
            InitializeComponent();
            // Passing null gives a fresh, empty grid: InitializePropertyViewGrid clears the cached
            // fields and returns before any columns are added.
            InitializePropertyViewGrid(null);
        }

        public PropertyGrid(object referringObject)
        {

            InitializeComponent();

            selectedObject = referringObject;
            InitializePropertyViewGrid(selectedObject);
        }

        /// <summary>
        /// Any earlier grid is first taken out of Controls and disposed, so repeated calls replace
        /// the grid instead of stacking a second one on top.
        /// </summary>
        private void InitializeGrid()
        {

            if (grid1 != null)
            {
                this.Controls.Remove(grid1.BaseControl);
                grid1.Dispose();
                grid1 = null;
            }

            // PropertyViewGrid
            // 
            this.Name = "PropertyGrid";
            this.Size = new System.Drawing.Size(512, 264);

            // GridControl
            grid1 = new Grid();
            grid1.ForeColor = System.Drawing.Color.Black;
            grid1.GridData = null;
            grid1.BaseControl.Location = new System.Drawing.Point(40, 32);
            grid1.BaseControl.Size = new System.Drawing.Size(280, 280);
            grid1.BaseControl.TabIndex = 0;
            grid1.StockLayout = StockLayout.TopColumnHeaderSingleBody;			// Top layout
            // Because of Fill docking, the location and size set just above are overridden once
            // the control is laid out.
            grid1.BaseControl.Dock = (System.Windows.Forms.DockStyle.Fill); 	// Fill dockstyle for the grid

            this.Controls.AddRange(new System.Windows.Forms.Control[] { grid1.BaseControl });

        }

        /// <summary>
        /// Every exception except OutOfMemoryException and StackOverflowException is logged and
        /// swallowed, so a failure partway leaves a half-built grid and no error for the caller.
        /// The order matters: the old grid is rebuilt and the fields are reset before the null
        /// check, so a null object still clears the previous content.
        /// </summary>
        public void InitializePropertyViewGrid(object referringObject)
        {
            selectedObject = referringObject;
            try
            {
                InitializeGrid();

                // delete the old values
                context = null;
                selectedType = null;
                propertyDescriptor = null;
                windowsFormsEditorService = null;

                // With no object there is nothing to describe, so the grid stays empty with no
                // columns.
                if (referringObject == null)
                {
                    return;
                }

                
                // Sets selectedType, and sets context only when the object is an IHmiObject;
                // otherwise context stays null from the reset above.
                GetUtahContextFromObject (referringObject);
             
                // create a new viewserver                
                gridViewData = new GridViewData(referringObject);
                grid1.Bodies[0].GridData = gridViewData;
                
                // create the default painters for the grid
                // Create the first cell
				StringCellPainter cellPainterLeft = new StringCellPainter();
				// The indent rectangle and its lines take the body's border color, so hierarchy
				// indents match the grid frame.
				cellPainterLeft.IndentRectColor = grid1.Bodies[0].BorderColor;
				cellPainterLeft.IndentLineColor = cellPainterLeft.IndentRectColor;
				// create a colum with the appropriate stringPainters and an own editor
     
                Column columnLeft = grid1.Bodies[0].AddColumn(
                    cellPainterLeft,
                    null,	// no editor, because there are no values
                    "PropertyName",
                    null);

				// Only the name column has DisplayHierarchy set, so nesting is shown there and not
				// in the value column.
				columnLeft.DisplayHierarchy = true;
				columnLeft.Painter.BackColor = Color.White;
				columnLeft.Painter.ForeColor = Color.Black;
				columnLeft.Width = 150; // Width of the first column

			
				// The painter and the editor share the context captured above; it is null for
				// objects that are not IHmiObject.
				PropertyViewCellPainter cellPainterRight = new PropertyViewCellPainter(context, referringObject, null);

				PropertyViewCellEditor valueEditor =  new PropertyViewCellEditor (context, referringObject, null);
                // create a colum with the appropriate cellPainter and editor
				
				Column columnRight = grid1.Bodies[0].AddColumn(cellPainterRight, valueEditor, "PropertyValue", null);
						
				columnRight.Painter.BackColor = Color.White;
				columnRight.Painter.ForeColor = Color.Black;

                columnRight.Width = 300; // Width of the second column

                // Set the table header caption
                grid1.ColumnHeaders[0].CaptionItems["PropertyName", 0].Content.WriteAttribute("Name");
                // The caption items are looked up by the same keys that were passed to AddColumn,
                // so renaming a column key means changing it here too.
                grid1.ColumnHeaders[0].CaptionItems["PropertyValue", 0].Content.WriteAttribute("Value");

                // the background of the grid is white, here
                grid1.Bodies[0].BackColor = Color.White;

				//   create an adapter for the masterdata
				UtahGridAdapter utahGridAdapter = new UtahGridAdapter (context, 
					new ColumnDescription[0],"ab96f5c3-1d0b-475f-842f-fe4787b5dd33");
				// The adapter is created with no column descriptions and set up against grid1 with
				// an empty handle.
				utahGridAdapter.Setup (grid1, null, null, HmiObjectHandle.Empty, null);
				StringCellPainter cellPainter = new StringCellPainter();
				cellPainter.IndentLineColor = cellPainter.IndentRectColor = grid1.Bodies[0].BorderColor;
				cellPainter.BackColor = cellPainter.IndentRectColor;
				// Category rows are filled with the border color, which sets them apart from the
				// white property rows.
				grid1.Bodies[0].CategoryPainter = cellPainter;
       
                // perform the visible operation of grid drawing
                grid1.DoOperation();

				// If selecting the top row fails, the error is only logged and the built grid
				// stays in place.
				try
				{

					grid1.Bodies[0].CreateSelection(new string[] { "_mostleftcolumn_" },
						new object[] {AreaDescription.TopRow});
				}
				catch (OutOfMemoryException)
				{
					// Out-of-memory and stack-overflow errors are rethrown rather than logged,
					// here and in every similar catch chain in this file.
					throw;
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (Exception e)
				{
					ErrorService.AddMessageToLogFile(this,e);
				}

			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (Exception excepGeneral)
			{
				ErrorService.AddMessageToLogFile(this,excepGeneral);
			}
        }

		/// <summary>
		/// Fills selectedType and context from the object. If reading Context throws, the error is
		/// logged and context is set to null rather than left half-set.
		/// </summary>
		private void GetUtahContextFromObject(object referringObject)
		{
			if (referringObject == null)
			{
				context = null;
				return;
			}

			// we need this typeinfo
			selectedType = referringObject.GetType();
			
			// get the context 
			try
			{
				IHmiObject hmiObject = referringObject as IHmiObject;
				if (hmiObject != null)
				{
					context = hmiObject.Context;
				}
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (Exception excepGeneral)
			{
				ErrorService.AddMessageToLogFile(this,excepGeneral);
				context = null;
			}
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is disposed here; grid1 is disposed only when
			// InitializeGrid replaces it.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #endregion

        #region public Attributes

        public object SelectedObject
        {
            get { return selectedObject; }
            // Storing a new object does not rebuild the grid; InitializePropertyViewGrid must be
            // called to show it.
            set
            {
                selectedObject = value;
            }
        }




        #endregion
        #region InitializeComponent
        private void InitializeComponent()
        {
        }
        #endregion
        #region Data members

        private object selectedObject;
        private Siemens.Welrator.Hmi.Utah.Common.Base.IContext context;
        private Type selectedType;
        private System.ComponentModel.PropertyDescriptor propertyDescriptor;
        private IWindowsFormsEditorService windowsFormsEditorService;
        private GridViewData gridViewData;
        private IGrid grid1;
        private System.ComponentModel.Container components;

        #endregion

        #region ITypeDescriptorContext Members

        /// <summary>
        /// Instance gives the captured context, not the selected object, so type converters and
        /// editors that read Instance receive the context.
        /// </summary>
        public object Instance { get { return context; } }

        public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return propertyDescriptor; } }

        System.ComponentModel.IContainer ITypeDescriptorContext.Container { get { return base.Container; } }

        protected IComponentChangeService ComponentChangeService()
        {
            // This is null unless the cached editor service also implements
            // IComponentChangeService. In this class that field is only ever reset to null, so the
            // notifications below do nothing as the code stands.
            return windowsFormsEditorService as IComponentChangeService;
        }

        /// <summary>
        /// Just a call to ComponentChangeService().OnComponentChanged
        /// </summary>
        public void OnComponentChanged()
        {
            if (ComponentChangeService() != null)
            {
                ComponentChangeService().OnComponentChanged(this.selectedObject, null, null, null);
            }
        }

        /// <summary>
        /// In this implementation OnComponentChanged is called only for IComponentChangeService objects.
        /// Just a call to ComponentChangeService().OnComponentChanging(context)
        /// </summary>
        /// <returns></returns>
        public bool OnComponentChanging()
        {
            // Returns false only when the service throws the shared CheckoutException.Canceled
            // instance. Any other CheckoutException propagates, and true is returned when no
            // service is present.
            if (ComponentChangeService() != null)
            {
                try
                {
                    ComponentChangeService().OnComponentChanging(this.selectedObject, null);
                }
                catch (CheckoutException e)
                {
                    if (e == CheckoutException.Canceled)
                    {
                        return false;
                    }
                    throw;
                }
            }
            return true;
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Serves IUtahContext and the captured editor service. Other types are forwarded to the
        /// selected object.
        /// </summary>
        public object GetService(Type serviceType)
        {
            // Requests for IUtahContext are answered with the control itself, and requests for the
            // editor service with the cached one.
            if (serviceType == typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IUtahContext))
            {
                return this; // We are the IUtahContext provider
            }
            else if (serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
            {
                return windowsFormsEditorService;
            }
            else
            {
                if (selectedObject != null)
                {
                    try
                    {
                        // If the selected object is not an IServiceProvider, this call throws
                        // NullReferenceException. That is caught as a SystemException, logged, and
                        // the method falls through to return null.
                        return (selectedObject as IServiceProvider).GetService(serviceType);
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (StackOverflowException)
                    {
                        throw;
                    }
                    catch (SystemException eSys)
                    {
                        // Forward to diagnosis framework
                        ErrorService.AddMessageToLogFile(this, eSys);
                    }
                }
            }
            return null;
        }
        #endregion

    }

    /// <summary>
    /// Keeps the captured context, type, descriptor and editor service in fields alongside the base
    /// grid's own selection.
    /// </summary>
    public class PropertyList : System.Windows.Forms.PropertyGrid, IServiceProvider
    {

        #region Constructor, destructor

		public PropertyList (System.ComponentModel.IContainer container)
		{
			// The container must be non-null; the control adds itself to it before anything else
			// runs.
			container.Add (this);			
			InitializeComponent();
			CommandsVisibleIfAvailable = true;
			ToolbarVisible = false;
			HelpVisible = false;
			// SetAutotestID reads Handle, which creates the window handle during construction.
			SetAutotestID ();
        }

        public PropertyList()
        {
            InitializeComponent();
			CommandsVisibleIfAvailable = true;
			ToolbarVisible = false;
			HelpVisible = false;
			SetAutotestID ();
		}

		/// <summary>
		/// Sets the autotest id for the control.
		/// </summary>
		private void SetAutotestID ()
		{
			ControlID.SetID (this.Handle, "33B949D7-1348-4de8-8D58-22E29760D8C2");
		}

        #endregion

        #region InitializeComponent
		private void InitializeComponent ()
		{
			// Hooking row changes here means every construction path gets the handler that sets
			// context on editors and converters.
			this.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(PropertyList_SelectedGridItemChanged);
		}
        #endregion

		protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			base.OnPropertyValueChanged (e);
		}

        #region public Attributes

	    /// <summary>
	    /// Because this hides the base property with new, only assignments made through a
	    /// PropertyList reference run this setter. Assigning through a base PropertyGrid reference
	    /// skips the context capture.
	    /// </summary>
	    public new object SelectedObject
		{
            get
            {
                return base.SelectedObject;
            }
            set
            {
                // The context is cleared first, so a value that is null or not an IHmiObject
                // leaves no context for later rows.
                selectedObject = value;
                context = null;
                if (selectedObject != null)
                {
                    // we need this typeinfo
                    selectedType = selectedObject.GetType();
                    // and the context for the editing and converting
                    try
                    {
                        IHmiObject hmiObject = value as IHmiObject;
                        if (hmiObject != null)
                        {
                            context = hmiObject.Context;
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (StackOverflowException)
                    {
                        throw;
                    }
                    catch (Exception eGen)
                    {
                        // Forward to diagnosis framework
                        ErrorService.AddMessageToLogFile(this, eGen);
                    }
                }

                // The base assignment comes last so that the rows it builds, and the selection
                // events it raises, already see the new context.
                base.SelectedObject = value;
            }
	    }

        #endregion

        #region PropertyList_SelectedGridItemChanged

        /// <summary>
        /// Only rows whose UITypeEditor implements IUtahContext update propertyDescriptor and the
        /// editor service. Other rows keep the previous row's values, and their converter gets no
        /// context either.
        /// </summary>
        private void PropertyList_SelectedGridItemChanged(object sender, System.Windows.Forms.SelectedGridItemChangedEventArgs e)
        {
            // the selectiolistener holds the context for the current row
            IUtahContext valueEditor = e.NewSelection?.PropertyDescriptor?.GetEditor(typeof (UITypeEditor)) as IUtahContext;
            if (valueEditor != null)
            {
                try
                {
                    propertyDescriptor = e.NewSelection.PropertyDescriptor;
                    valueEditor.UtahContext = context;
                    // The parent grid item is cached only if it implements
                    // IWindowsFormsEditorService; otherwise the field becomes null.
                    windowsFormsEditorService = e.NewSelection.Parent as IWindowsFormsEditorService;
                    IUtahContext valueConverter = propertyDescriptor.Converter as IUtahContext;
                    if (valueConverter != null)
                    {
                        valueConverter.UtahContext = context;
                    }
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (SystemException eSys)
                {
                    // Forward to diagnosis framework
                    ErrorService.AddMessageToLogFile(this, eSys);
                }
            }

            // The label is stored for every row change, including rows whose editor got no
            // context, and is null when nothing is selected.
            this.propertyName = this.SelectedGridItem?.Label;
        }

        #endregion

        #region Data members

        private object selectedObject;
        private string propertyName;
		private Siemens.Welrator.Hmi.Utah.Common.Base.IContext context;
        private Type selectedType;
        private System.ComponentModel.PropertyDescriptor propertyDescriptor;
        private IWindowsFormsEditorService windowsFormsEditorService;

        #endregion

        #region ID/TEST Management

        /// <summary>
        /// The base handlers are called, so HandleCreated and HandleDestroyed are raised to
        /// subscribers.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
		{
			// The IDs are removed before the base call so they are keyed by the handle being
			// destroyed.
			ControlID.RemoveID (this.Handle);
			ControlID.RemoveTestInfo (this.Handle);
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Sets a fix id and cache that id and string id's and the test information for the control.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			//Because the handle of this control is changed for every new selection to
			//the control we need to reset the ID for every handle creation.
			SetAutotestID ();
		}

		#endregion

        #region IServiceProvider Members

        /// <summary>
        /// Unlike PropertyGrid, nothing is forwarded: every service type other than IUtahContext
        /// gets null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IUtahContext))
            {
                return this; // We are the IUtahContext provider
            }
            return null;
        }
        #endregion

        #region ITypeDescriptorContext Members

        /// <summary>
        /// As in PropertyGrid, Instance returns the captured context rather than the selected
        /// object.
        /// </summary>
        public object Instance { get { return context; } }

        public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return propertyDescriptor; } }

        protected IComponentChangeService ComponentChangeService()
        {
            // Non-null only when the editor service cached from the selected row's parent also
            // implements IComponentChangeService.
            return windowsFormsEditorService as IComponentChangeService;
        }

        /// <summary>
        /// Just a call to ComponentChangeService().OnComponentChanged
        /// </summary>
        public void OnComponentChanged()
        {
            // Sends a change notification for the stored object with no member or values; nothing
            // happens without a change service.
            if (ComponentChangeService() != null)
            {
                ComponentChangeService().OnComponentChanged(this.selectedObject, null, null, null);
            }
        }

        /// <summary>
        /// In this implementation OnComponentChanged is called only for IComponentChangeService objects.
        /// Just a call to ComponentChangeService().OnComponentChanging(context)
        /// </summary>
        /// <returns></returns>
        public bool OnComponentChanging()
        {
            // Returns false only for the shared CheckoutException.Canceled instance; other
            // checkout failures propagate, and true is returned when no service exists.
            if (ComponentChangeService() != null)
            {
                try
                {
                    ComponentChangeService().OnComponentChanging(this.selectedObject, null);
                }
                catch (CheckoutException e)
                {
                    if (e == CheckoutException.Canceled)
                    {
                        return false;
                    }
                    throw;
                }
            }
            return true;
        }

        #endregion
    }
}
