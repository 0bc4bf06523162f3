using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.ClipboardDragDrop;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Used to display boolean values as the state of a checkbox in a grid.
    /// </summary>
    public class MessageIndicatorCheckList : GridCheckList
    {
        #region private variables

        private bool defaultCheckedAcknowledgedValue = false;
        /// <summary>
        /// Must match the literal column name tested in
        /// MessageIndicatorCheckListViewData.GetCellDescription.
        /// </summary>
        private const string checkAcknowledgedTableColumnIdent = "AcknowledgeOnDepart"; // column with ack-checkbox; ack is only possible for this validated checkboxstate
        private object currentSelectedObject = null;
        private object CurrentSelectedObject
        {
            get { return currentSelectedObject; }
        }
        private CheckHashtable acknowledgedTable = new CheckHashtable(); // key: handle; value: bool
        /// <summary>
        /// Lists the objects ticked in the acknowledge column; it is written back to
        /// ShowAcknowledgedMessageClass as handles.
        /// </summary>
        private System.Collections.ArrayList checkedAcknowledgedValuesList = new System.Collections.ArrayList(); // used to get the values wich have a checked checkbox in the ack column on the first time. Here computing power will be saved for later checkview, if the values are seen directed from this field instead of beeing looked for in the table of all messages.
        
        #endregion
        /// <summary>
        /// Creates a new control which contains a grid which consists of three columns.
        /// First column shows a list of MessageClass-icons; second column shows a Checkbox; third column shows if checkbox in second column is validated.
        /// </summary>
        /// <param name="context">Help element.</param>
		public MessageIndicatorCheckList (IContext context) : base(context)
        {
            // Filled before the event handler is attached, so the initial fill raises no change
            // handling.
            FillHashTable(acknowledgedTable);
            acknowledgedTable.ValueChangedEvent += new CheckHashtable.
                ValueChangedEventHandle(AcknowledgedValueChanged);
            
		}
        
        /// <summary>
        /// All Grid-setup values to create the base grid of this control.
        /// </summary>
        /// <param name="context"> Help element </param>
        protected override void DoGridSetup(IContext context)
        {
            grid1.StockLayout = StockLayout.TopColumnHeaderSingleBody;

            // First Column -> Messageclass-Icons
            CellPainter cellPainter = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.StringCellPainter();
            cellPainter.InvalidBackColor = Common.UI.Theme.Colors.GridCellInvalidBackground;
            // Columns are added in the order name, arrive, depart. Header captions and widths look
            // them up by identifier.
            grid1.Bodies[0].AddColumn(cellPainter, null, NameColumnIdentifier, null);
            
            // Second Column -> checkbox if message is arrived ( until choose of user )
            cellPainter = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.CheckBoxCellPainter();
            cellPainter.InvalidBackColor = Common.UI.Theme.Colors.GridCellInvalidBackground;
            grid1.Bodies[0].AddColumn(cellPainter, null, checkColumnIdentifier, null);
            
            // Third Column -> checkbox if user has acknowledged the arriving.
            cellPainter = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.CheckBoxCellPainter();
            cellPainter.InvalidBackColor = Common.UI.Theme.Colors.GridCellInvalidBackground;
            grid1.Bodies[0].AddColumn(cellPainter, null, checkAcknowledgedTableColumnIdent, null);

            // Setup of headers
            SetColumnHeaderCaptions();

            // The fixed widths of the checkbox columns must be set before the name column takes
            // what is left.
            SetColumnsWidth(grid1.Bodies[0]);
            
            // Set columnlist for connection between gridcolums and hmiObjectcolumns.
            HmiObjectColumns = new GridControl.DataBinding.UtahDependencies.HmiObjectColumn[3] 
				{
					new GridControl.DataBinding.UtahDependencies.HmiObjectColumn(NameColumnIdentifier, NameColumnIdentifier),
					new GridControl.DataBinding.UtahDependencies.HmiObjectColumn(checkColumnIdentifier, 
					checkColumnIdentifier),
					new GridControl.DataBinding.UtahDependencies.HmiObjectColumn(checkAcknowledgedTableColumnIdent, checkAcknowledgedTableColumnIdent)
				};

        }
        
        /// <summary>
        /// Sets Headercaptions to its righteous values (Names from resource, which should be localized)
        /// </summary>
        private void SetColumnHeaderCaptions()
        {
            // The header captions come from localized resources keyed by this type.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.MessageIndicatorCheckList));
            if (null != rm)
            {
                if (grid1.ColumnHeaders.Count > 0) {
					string cap = (string)rm.GetObject("Display_DisplayNameLocalized");	//headercaption for 1. column
					grid1.ColumnHeaders[0].CaptionItems[NameColumnIdentifier, 0].Content.WriteAttribute(cap);
                    cap = (string)rm.GetObject("Display_AcknowledgeOnArrive");			//headercaption for 2. column
					grid1.ColumnHeaders[0].CaptionItems[checkColumnIdentifier, 0].Content.WriteAttribute(cap);
					cap = (string)rm.GetObject("Display_AcknowledgeOnDepart");			//headercaption for 3. column
					grid1.ColumnHeaders[0].CaptionItems[checkAcknowledgedTableColumnIdent, 0].Content.WriteAttribute(cap);
				}
            }
        }

        /// <summary>
        /// Sets Look&amp;Feel of grid.
        /// </summary>
        protected override void SetGridLayout()
        {
            base.SetGridLayout();

            SetColumnHeaderGridLayout();
        }
            
        /// <summary>
        /// Defines look of columnheaders
        /// </summary>
        private void SetColumnHeaderGridLayout()
        {
            //Look of ColumnHeaders
            if (grid1.ColumnHeaders.Count > 0)
            {
				// Look of header
                grid1.ColumnHeaders[0].BackColor = System.Drawing.Color.White;
                grid1.ColumnHeaders[0].BorderColor = System.Drawing.Color.White;
                grid1.ColumnHeaders[0].BorderWidth = 1;
                grid1.ColumnHeaders[0].MarginColor = System.Drawing.Color.White;
                grid1.ColumnHeaders[0].MarginColorFollowsNeighbor = false;
                grid1.ColumnHeaders[0].MarginGrid = false;

                // Access to header
                grid1.ColumnHeaders[0].AllowColumnReorder = false;
                grid1.ColumnHeaders[0].AllowColumnResize = false;
                grid1.ColumnHeaders[0].Lighted = false;

                // Layout of columns in header (by description in the painter objects (=visual controls))
                System.Drawing.StringFormat tmpFormat = new System.Drawing.StringFormat();
                tmpFormat.Alignment = System.Drawing.StringAlignment.Center;
                grid1.ColumnHeaders[0].Columns[checkColumnIdentifier].Painter.StringFormat = tmpFormat;
                grid1.ColumnHeaders[0].Columns[checkAcknowledgedTableColumnIdent].Painter.StringFormat = tmpFormat;
				
                System.Drawing.StringFormat tmpFormatNames = new System.Drawing.StringFormat();
                tmpFormatNames.Alignment = System.Drawing.StringAlignment.Near;
                grid1.ColumnHeaders[0].Columns[NameColumnIdentifier].Painter.StringFormat = tmpFormatNames;
            }
        }

        /// <summary>
        /// Sets width of columns, if body and column has been defined.
        /// </summary>
        /// <param name="grid">Body wich contains a least 3 columns.</param>
        protected override void SetColumnsWidth(IGrid grid)
        {
            if (grid != null)
            {
				// For example, two 100-pixel checkbox columns on a 400-pixel body with a 17-pixel
				// scroller leave 400 - 17 - 200 = 183 for the name column.
				int sum_1 = 0;
                // Set Width of checkboxcolumn(s) to 100
                if (null != grid.Columns[checkColumnIdentifier])
					sum_1 = grid.Columns[checkColumnIdentifier].Width = 100;
                if (null != grid.Columns[checkAcknowledgedTableColumnIdent])
					sum_1 += grid.Columns[checkAcknowledgedTableColumnIdent].Width = 100;
                
                // nameColumn is as large as there is space left after setting width of both checkboxcolumns
                if (null != grid.Columns[NameColumnIdentifier])
                    grid.Columns[NameColumnIdentifier].Width = this.grid1.Bodies[0].BaseControl.Width - this.grid1.Bodies[0].ScrollerThickness - sum_1;
            }
        }

        /// <summary>
        /// Reaction to clicking on listbox, mainly sets checkbox value if user clicked in the immediate range.
        /// </summary>
        /// <param name="sender">Originator of event.</param>
        /// <param name="args">Element wich raised the event.</param>
        protected override void GridOnMouseDown(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            System.Drawing.Point p = new System.Drawing.Point(args.X, args.Y);
            Cell cell = grid1.Bodies[0].HitTest(p);
            // A hit on the acknowledge column is handled here; any other cell falls back to the
            // base handling.
            if (!SetCheckBoxValue(cell, checkAcknowledgedTableColumnIdent) ) {
                base.GridOnMouseDown(sender, args);
            }
        }

		/// <summary>
		/// Reaction to keyinput = Space, mainly sets checkbox value depending on keyinput.
		/// </summary>
		/// <param name="sender">Originator of event.</param>
		/// <param name="args">Event argument.</param>
		protected override void GridOnKeyDown(object sender, System.Windows.Forms.KeyEventArgs args)
		{
			// Only Space with a non-empty selection is handled. Other keys are not passed to the
			// base.
			if (args.KeyCode == System.Windows.Forms.Keys.Space 
				&& grid1.Bodies[0].Selection != null 
				&& grid1.Bodies[0].Selection.Count > 0) 
			{
				// Uses the first column and row of the first selection range.
				Cell cell = grid1.Bodies[0].Cells[grid1.Bodies[0].Selection[0].ColumnIdentifiers[0], ((object[])grid1.Bodies[0].Selection[0].RowIdentifiers)[0]];
				if (!SetCheckBoxValue(cell, checkAcknowledgedTableColumnIdent) ) {
					base.GridOnKeyDown(sender, args);
				}
			}
		}
		
		/// <summary>
        /// Initializes component.
        /// </summary>
		private void InitializeComponent()
		{
			this.Name = "MessageIndicatorCheckList";
			this.PanningWindow = true;
		}
        
        /// <summary>
        /// Reads data from collection and puts them in a ListSource to bind the grid to it.
        /// </summary>
        /// <param name="context">Help element.</param>
        /// <returns>ListSource which can be bound to the grid.</returns>
        protected override Common.UI.GridControl.DataBinding.IViewData
            GetMessageClassViewData(IContext context)
        {
            // Converts all messageclasses in a viewdataobject wich is understandable for the grid.
            return new MessageIndicatorCheckListViewData(GetMessageClassCollection(context),
				HmiObjectColumns);
        }

		/// <summary>
		/// Try to connect to HmiObject to check/uncheck.
		/// </summary>
		/// <param name="selectedHmiObject">Part of messagegroup.</param>
		/// <param name="handleList">Collection of messageclasses belongs to selected messagegroup.</param>
		/// <param name="context">Help element.</param>
		protected override void DoConnectViewData(IHmiObject selectedHmiObject, System.Collections.IList handleList, IContext context)
		{
			base.DoConnectViewData (selectedHmiObject, handleList, context);

			if ( selectedHmiObject != null ) {

				// The table is refilled for the newly connected object and handed to the view
				// data, which uses it for the acknowledge cells.
				FillHashTable(acknowledgedTable);
				// Upgrade datasource with the CheckHashTable for CheckBoxValues ...
				(viewData as MessageIndicatorCheckListViewData).acknowledgedTable = acknowledgedTable;
			}
		}

        protected virtual IHmiObject GetSelectedHmiObject (object selectedObject)
        {
            IHmiObject returnObject = null;

            if (selectedObject != null)
            {
                if (selectedObject is IHmiObject) returnObject = selectedObject as IHmiObject;
                else if (selectedObject is IComponent)
                {
                    IUtahSite site = (selectedObject as IComponent).Site as IUtahSite;
                    if (site != null) returnObject = site.HmiObject;
                }
            }
            return returnObject;
        }


		/// <summary>
		/// The starting point is initated by PGV. Sets some handles and initiates binding of 
		/// gridColumns to objectproperties, which are shown in the grid.
		/// </summary>
		/// <param name="typeContext">Info about selected component.</param>
		/// <param name="context">Help element.</param>
		/// <param name="value"> -</param>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			base.Start (typeContext, context, value);
			
			// The flag marks that initialization is running and is reset in the finally block even
			// if setup throws.
			this.startFlag = true;

			try 
			{
				// Get selected HmiScreenItem.
				object selectedObject = typeContext.Instance;
				currentSelectedObject = selectedObject;
                if (selectedObject != null)
                {
                    System.ComponentModel.PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(selectedObject)["ShowAcknowledgedMessageClass"]; 
                    if (propertyDescriptor != null)
                    {
                        Object tmpAcknowledged = propertyDescriptor.GetValue(selectedObject);
                        if (tmpAcknowledged != null && tmpAcknowledged is System.Collections.ICollection)
						{
							// This new ArrayList gets the values from table, wich has been defined as acknowledged "CheckBoxlistView" in past.
							// This Values will not be checked in table further on.
							checkedAcknowledgedValuesList = CheckedValuesListAsHmiObjects(tmpAcknowledged, context);

							System.Collections.ArrayList hmiObjectHandles = new System.Collections.ArrayList();
							// Builds the union of the pending handles and the acknowledged handles
							// without duplicates, so every row that needs to be shown is loaded.
							foreach (IHmiObject hmiObject in checkedValuesList)
								hmiObjectHandles.Add(hmiObject.Handle);
							foreach (IHmiObject nextCheckedAcknowledgedValue in checkedAcknowledgedValuesList)
								if (! hmiObjectHandles.Contains(nextCheckedAcknowledgedValue.Handle))
									hmiObjectHandles.Add(nextCheckedAcknowledgedValue.Handle);

                            // Create messageclass table for one-column-display 
							InitViewDataCollection(GetSelectedHmiObject(typeContext.Instance), hmiObjectHandles, context);

							// Refresh checkboxes in acknowledged column.
							InitValue(acknowledgedTable, checkedAcknowledgedValuesList);
						}
                    }

                }
			}
			finally
			{
				this.startFlag = false;
            }
        }

		/// <summary>
		/// EventHandling for clicking a acknowledgeColumn-checkbox.
		/// </summary>
		/// <param name="sender">CheckHashTable.</param>
		/// <param name="args">Element which caused the raising of the event.</param>
		private void AcknowledgedValueChanged(object sender, CheckHashtable.ValueChangedEventArgs args)
        {
			// Only boolean changes on a non-empty table are processed. The property is written
			// only when list membership actually changes.
			if ( sender is CheckHashtable && (sender as CheckHashtable).Count>0
				&& args.Value is bool )
			{
				// Manage property-value-AcknowledgedList
				if ( (bool)args.Value == true ) {
					if(!checkedAcknowledgedValuesList.Contains(args.Key)) {
						// Adds element to the values wich have been choosen and wich will be distributed finaly.
						checkedAcknowledgedValuesList.Add(args.Key);
						SetSelectedObjectProperty(checkedAcknowledgedValuesList);
						
					}
				}
				else {
					if(checkedAcknowledgedValuesList.Contains(args.Key)) {
						// Removes element to the values wich have been choosen and wich will be distributed finaly.
						checkedAcknowledgedValuesList.Remove(args.Key);
						SetSelectedObjectProperty(checkedAcknowledgedValuesList);
					}
				}
			}
        }

        /// <summary>
        /// Removes a messageclass element, also from the acknowledged values.
        /// </summary>
        /// <param name="key">Key of the removed element.</param>
        protected override void RemoveMessageClassElement(object key)
		{					
			// Remove from acknowledged-valueslist also if class has been deleted in listview
			base.RemoveMessageClassElement (key);

			// Removing a class drops it from both the table and the acknowledged list, and the
			// property is written again only if the list changed.
			if (acknowledgedTable.Contains(key)) 
				acknowledgedTable.Remove(key);

			if (checkedAcknowledgedValuesList.Contains(key)) {
				checkedAcknowledgedValuesList.Remove(key);
				SetSelectedObjectProperty(checkedAcknowledgedValuesList);
			}
		}

		/// <summary>
		/// AddNewMessageClassElement wich appears depending on the given value in the table of all messages.
		/// </summary>
		/// <param name="key"> Index for hash-working and for writing on serverobject.</param>
		protected override void AddNewMessageClassElement(object key)
		{
			// Set default key value in acknowledged-table also if new element is added
			base.AddNewMessageClassElement (key);

			if (!acknowledgedTable.Contains(key)) 
				acknowledgedTable.Add (key, defaultCheckedAcknowledgedValue);
			// With the default of false, new elements are never added to the acknowledged list.
			if (defaultCheckedAcknowledgedValue && !checkedAcknowledgedValuesList.Contains (key) ) {
				checkedAcknowledgedValuesList.Add(key);
				SetSelectedObjectProperty(checkedAcknowledgedValuesList);
			}
            
		}

		/// <summary>
		/// Set the new values to the object property.
		/// </summary>
		/// <param name="newValue">Value to be asigned to the property.</param>
		private void SetSelectedObjectProperty(System.Collections.ArrayList newValue)
		{
			object selectedObject = CurrentSelectedObject;

			if (selectedObject != null) 
			{
				IUITypeAdapter uiTypeAdapter = null;
				try
				{
                    // The property is looked up by name on every write because the selected object
                    // can change with each Start.
                    System.ComponentModel.PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(selectedObject)["ShowAcknowledgedMessageClass"]; 
					if (propertyDescriptor != null)
					{
                        object checkedAcknowledgedValuesListAsHandles  = CheckedValuesListAsHandles (newValue);
						uiTypeAdapter = typeContext as IUITypeAdapter;
						if (uiTypeAdapter != null) 
							uiTypeAdapter.CreateEditPropertyTransaction(false, true); // start alias command
						
						propertyDescriptor.SetValue(selectedObject, checkedAcknowledgedValuesListAsHandles);

						if (uiTypeAdapter != null)
							uiTypeAdapter.FinishUtahTransaction(true); // commit alias command
					}
				}
				catch
				{
					if (uiTypeAdapter != null) uiTypeAdapter.FinishUtahTransaction(false); // abort alias command
				}
			}
		}

		#region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribe
				if ( acknowledgedTable != null)
					this.acknowledgedTable.ValueChangedEvent -= 
						new CheckHashtable.ValueChangedEventHandle(this.AcknowledgedValueChanged);
            }
            base.Dispose(disposing);
        }
		#endregion

        protected override void SetTestInfo(string columnIdentifier, string val, string expandCollapseState)
        {
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                // Test info uses fixed names (Pending, Acknowledged) instead of the column
                // identifiers.
                if(columnIdentifier==checkColumnIdentifier) columnIdentifier="Pending";
                if(columnIdentifier==MessageIndicatorCheckList.checkAcknowledgedTableColumnIdent) columnIdentifier="Acknowledged";                
                Siemens.Welrator.Hmi.Utah.Common.UI.ControlID.ControlID.SetTestInfo(this.grid1.Bodies[0].BaseControl.Handle, 
                    columnIdentifier + "#" + val +
                    "|" + expandCollapseState);
            }
        }
    }
}
