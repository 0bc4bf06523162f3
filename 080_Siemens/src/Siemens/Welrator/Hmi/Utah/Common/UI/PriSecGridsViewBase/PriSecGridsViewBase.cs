using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Common.Services;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Commanding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Logic;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Painting;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Resizing;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Utils;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
	/// <summary>
	/// This class offers the API to enable the consumer to create viewes with two grids
	/// next to each other. By means of an animated beamer the records of the two grids can be
	/// linked together.
	/// </summary>
	public abstract class PriSecGridsViewBase : GridViewBase
	{
		/// <summary>
		/// The label grid control 
		/// </summary>
		protected LabelGridControl labelgridctrlLeft;		

		/// <summary>
		/// The label grid control
		/// </summary>
		protected LabelGridControl labelgridctrlRight;

		private IPrimaryGridBase primaryGridBase;
		private ISecondaryGridBase secondaryGridBase;
		private Cell selectedCell;
		private Row selectedleftRow = null;
		private int BeamOrigin;

		private ILayoutAdapter layoutadapter;

		private IGlobalFocusService globalFocusService;
		private IGrid currentlySelectedGrid;
		private IGridBase activeGridBase;

		private EventHandler primaryGridBaseEnteredHandler;
		private EventHandler secondaryGridBaseEnteredHandler;

		protected IPrimaryGridBase LeftGridViewBase
		{
			get { return primaryGridBase; }
		}		

		protected ISecondaryGridBase RightGridViewBase
		{
			get { return secondaryGridBase; }
		}

		/// <summary>
		/// Defines the label above PrimaryGridBase in the GUI.
		/// </summary>
		public LabelGridControl PrimaryLabelGridControl
		{
			get { return labelgridctrlLeft; }
		}

		public Row SelectedLeftRow
		{
			get { return selectedleftRow; }
		}

		/// <summary>
		/// Defines the label above SecondaryGridBase in the GUI.
		/// </summary>
		public LabelGridControl SecondaryLabelGridControl
		{
			get
			{
				return labelgridctrlRight;
			}
		}

		private IGlobalFocusService GlobalFocusService
		{
            get
            {
                if (globalFocusService == null)
                {
                    globalFocusService = context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
                }
                return globalFocusService;
            }
		}		

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="primaryGridBase">The left grid base.</param>
		/// <param name="secondaryGridBase">The right grid base.</param>
		public PriSecGridsViewBase(IPrimaryGridBase primaryGridBase, ISecondaryGridBase secondaryGridBase)
		{
			layoutadapter = new VerticalLayoutAdapter();
			Init(primaryGridBase, secondaryGridBase);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="primaryGridBase">The left grid base.</param>
		/// <param name="secondaryGridBase">The right grid base.</param>
		/// <param name="layoutkind">The layout kind.</param>
		public PriSecGridsViewBase(IPrimaryGridBase primaryGridBase, ISecondaryGridBase secondaryGridBase,
			LayoutKind layoutkind)
		{
			if (layoutkind == LayoutKind.Horizontal)
			{
				layoutadapter = new HorizontalLayoutAdapter();
			}
			else
			{
				layoutadapter = new VerticalLayoutAdapter();
			}
			Init(primaryGridBase, secondaryGridBase);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="primaryGridBase">The left grid base.</param>
		/// <param name="secondaryGridBase">The right grid base.</param>
		/// <param name="layoutadapter">The layout adapter.</param>
		public PriSecGridsViewBase(IPrimaryGridBase primaryGridBase, ISecondaryGridBase secondaryGridBase,
			ILayoutAdapter layoutadapter)
		{
			if (layoutadapter == null)
			{
				throw new ArgumentException("Cannot be null", "layoutadapter");
			}
			this.layoutadapter = layoutadapter;
			Init(primaryGridBase, secondaryGridBase);
		}

		#region Template Overrides

		/// <summary>
		/// Layout is suspended while the label grids and the optional beamer are added, so the
		/// adapter receives complete references. Control events are hooked before the grid bases
		/// are assigned, and the vertical rebuild handler is added last.
		/// </summary>
		private void Init(IPrimaryGridBase primaryGridBase, ISecondaryGridBase secondaryGridBase)
		{
			this.labelgridctrlLeft = new LabelGridControl();
			this.labelgridctrlRight = new LabelGridControl();

			// this control stretches along the container... ;)
			this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;

			this.SuspendLayout();

			this.Controls.Add(this.labelgridctrlLeft);
			this.Controls.Add(this.labelgridctrlRight);

			this.BackColor = Colors.WindowDefault;

			this.Name = "PriSecGridsViewBase";
			if (layoutadapter.BeamerControl != null)
			{
				Controls.Add(layoutadapter.BeamerControl);
			}
			layoutadapter.SetControlRefereces(labelgridctrlLeft, labelgridctrlRight, this);
			this.ResumeLayout(false);

			this.HookControlEvents();

			this.primaryGridBase = primaryGridBase;
			this.secondaryGridBase = secondaryGridBase;
			// The primary base is given the secondary base so that a selection on the left can
			// fill the right grid.
			this.primaryGridBase.RightGridBase = this.secondaryGridBase;

			this.labelgridctrlLeft.Label.Text = this.primaryGridBase.GridTitle;
			this.labelgridctrlRight.Label.Text = this.secondaryGridBase.GridTitle;

			this.labelgridctrlLeft.Label.ForeColor = Colors.DefaultFontForeColor;
			this.labelgridctrlRight.Label.ForeColor = Colors.DefaultFontForeColor;

			this.labelgridctrlLeft.Label.BackColor = Colors.DefaultPropertyBackColor;
			this.labelgridctrlRight.Label.BackColor = Colors.DefaultPropertyBackColor;

			this.labelgridctrlLeft.Grid.BaseControl.Name = this.primaryGridBase.GridTitle;
			this.labelgridctrlRight.Grid.BaseControl.Name = this.secondaryGridBase.GridTitle;
            
			this.showHeadline = false;

			this.labelgridctrlLeft.BodyGrid.VerticallyRebuiltEvent += new VerticallyRebuiltEventHandler(BodyGrid_VerticallyRebuiltEvent);
		}

	    protected override void DoInitializeUtahComponent()
		{
			base.DoInitializeUtahComponent();
			if (viewHeadline != null)
			{
				viewHeadline.Dock = DockStyle.Top;
			}
		}

		/// <summary>
		/// Connects the view to the data objects
		/// </summary>
		/// <remarks>
		/// Overriden to connect also the two grids with the data objects. 
		/// </remarks>
		protected override void DoConnectViewData(IHmiObjectMemberSelector memberSelector)
		{
			// Grids are connected and their events hooked only when a manager host exists. The
			// Enter handlers created here are the same instances that unhooking removes later.
			try
			{
				base.DoConnectViewData(memberSelector);
				if (managerHost != null)
				{
					if (this.primaryGridBase != null)
					{
						this.primaryGridBase.TransactionHost = this.TransactionHost;
						this.primaryGridBase.DoConnectViewData(this.labelgridctrlLeft.Grid, context);						
						primaryGridBase.HookEvents();
						this.labelgridctrlLeft.BodyGrid.HorizontallyRebuiltEvent +=
							new HorizontallyRebuiltEventHandler(OnLeftGridHorizontallyRebuilt);
					}
					if (this.secondaryGridBase != null)
					{
						this.secondaryGridBase.TransactionHost = this.TransactionHost;
						this.secondaryGridBase.DoConnectViewData(this.labelgridctrlRight.Grid, context);
						secondaryGridBase.HookEvents();
                        // react to horizontal changes of the right grid
                        this.labelgridctrlRight.BodyGrid.HorizontallyRebuiltEvent +=
                            new HorizontallyRebuiltEventHandler(OnRightGridHorizontallyRebuilt);   
						// react on newly inserted rows
						this.labelgridctrlRight.BodyGrid.RowInsertedEvent +=
							new RowInsertedEventHandler(OnrightGridRowInserted);
						// react to changes of the shown object references
						if (secondaryGridBase.ViewData != null)
						{
							this.secondaryGridBase.ViewData.MatrixChangedEvent += new MatrixChangedEventHandler(OnrightGridViewDataMatrixChanged);   
						}
					}
					// Both grids run DoOperation before either base's PostDoOperation.
					this.labelgridctrlLeft.Grid.DoOperation();
					this.labelgridctrlRight.Grid.DoOperation();

					this.primaryGridBase.PostDoOperation();
					this.secondaryGridBase.PostDoOperation();

					primaryGridBaseEnteredHandler = new EventHandler(PrimaryGridbase_Entered);
					secondaryGridBaseEnteredHandler = new EventHandler(SecondaryGridbase_Entered);

					DoEnterEvent(primaryGridBase, primaryGridBaseEnteredHandler, true);
					DoEnterEvent(secondaryGridBase, secondaryGridBaseEnteredHandler, true);

					// prepare for reacting on new variable/filter references
					if (primaryGridBase.ViewData != null)
					{
						primaryGridBase.ViewData.MatrixChangedEvent +=
							new MatrixChangedEventHandler(PrimaryGridBaseViewData_MatrixChangedEvent);
					}
				}
			}
			catch (SystemException e)
			{
				PriSecGridsViewBaseDebug.LogException(this, e);
			}
		}

        protected override void DoGridSetup()
        {            
            base.DoGridSetup();
        }

		public override string GetViewName()
		{
			return GetViewResourceString("ViewName", "Runtime Security View");
		}

		#endregion

		#region Overrides

        /// <summary>
        /// Events are unhooked before the controls are removed and the grid bases disposed, so no
        /// handler runs against disposed grids. The base Dispose only runs when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
			}
			
            if (disposing)
            {
				this.PriSecGridsViewBase_UnHookEvents();

                this.SuspendLayout();

                if (this.labelgridctrlLeft != null)
                {
                    SafeRemoveControlFromContainer(this, this.labelgridctrlLeft);
                }

                if (this.labelgridctrlRight != null)
                {
                    SafeRemoveControlFromContainer(this, this.labelgridctrlRight);
                }

                // The grid bases need to be disposed here to release resources otherwise they will "leak".
                primaryGridBase.Dispose();
                secondaryGridBase.Dispose();
				this.currentlySelectedGrid = null;
                base.Dispose(disposing);
            }            
        }		

		/// <summary>
		/// Removes the controls correctly out of the collection
		/// </summary>
		/// <param name="container">Container control.</param>
		/// <param name="control">Control.</param>
		protected internal static void SafeRemoveControlFromContainer(Control container, Control control)
		{
			// A hidden container takes the forced removal path, in which every ancestor is made
			// visible for the duration of the removal.
			if ((control != null) && (container != null))
			{
				if (container.Contains(control))
				{
					if (!container.Visible)
					{
						SafeRemove(container, container, control);
					}
					else
					{
						container.Controls.Remove(control);
					}
				}
			}
		}

		/// <summary>
		/// Causes removing the controls by force
		/// </summary>
		/// <param name="parent">The parent to look at.</param>
		/// <param name="container">The container or last valid parent.</param>
		/// <param name="removeControl">The control to remove.</param>
		protected static void SafeRemove(Control parent, Control container, Control removeControl)
		{
			// store the visible value and set to true if was false
			if (parent != null)
			{
				// Each ancestor's visibility is saved before recursing, then restored on the way
				// back out. At the top, where no parent is left, the control is removed from the
				// original container.
				bool visible = parent.Visible;
				if (!visible)
				{
					parent.Visible = true;
				}
				// call recursively the parent
				SafeRemove(parent.Parent, container, removeControl);
				// restore visible property
				if (parent.Visible != visible)
				{
					parent.Visible = visible;
				}
			}
			else
			{
				container.Controls.Remove(removeControl);
			}
		}		

		/// <summary>
		/// The focused grid is found before the base call, because resizing and relayout can move
		/// focus away. Focus is put back on that grid at the end.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// get the currently focused grid
			IGrid focusedGrid = null;

			if (this.ContainsFocus)
			{
				if (this.primaryGridBase != null && this.primaryGridBase.Grid != null 
				&&  this.primaryGridBase.Grid.BaseControl.ContainsFocus) 
				{
					focusedGrid = this.primaryGridBase.Grid;
				}
				
				// If both grids report focus, the secondary grid wins because it is checked last.
				if (this.secondaryGridBase != null && this.secondaryGridBase.Grid != null
				&&  this.secondaryGridBase.Grid.BaseControl.ContainsFocus)
				{
					focusedGrid = this.secondaryGridBase.Grid;
				}				
			}

			base.SetBoundsCore(x, y, width, height, specified);

			// Layout only runs once a handle exists. Before that only the base bounds are stored.
			if (IsHandleCreated)
			{
				// Shrink size by viewHeadline to fit grids in.
				if (viewHeadline != null)
				{
					this.SetViewHeadLineHeight();
					// Height is reduced and y shifted by the headline height, so the grids start
					// below the headline.
					height -= viewHeadline.Height;
					y += viewHeadline.Height;
				}

				// set horizontal layout
				bool emptySelection = secondaryGridBase.ViewData == null ||
					(secondaryGridBase.LeftSelectHmiObjectHandle is HmiObjectHandle &&
					 ((HmiObjectHandle)secondaryGridBase.LeftSelectHmiObjectHandle) == HmiObjectHandle.Empty) ||
					secondaryGridBase.LeftSelectHmiObjectHandle == null;

				Point layoutorigin = GetLayoutOrigin(x, y);
				layoutadapter.SetBoundsCore(layoutorigin.X, layoutorigin.Y, width, height, specified, emptySelection);
				// set horizontal alignments of table columns
				this.primaryGridBase.SetGridColumnsWidth();
				// calculate intial row height of right grid
				this.SetRightGridHeight();
				this.secondaryGridBase.SetGridColumnsWidth();

				// set beamer when selection is there
				if (!emptySelection && (this.selectedleftRow != null))
				{
					this.SetBeamer();
				}
			}
			
			if (focusedGrid != null)
			{
				focusedGrid.BaseControl.Focus();
			}
		}


		/// <summary>
		/// Returns the layout origin.
		/// </summary>
		/// <remarks>
		/// The algorithm will return the passed parameters. Artificial Instructions can overload and
		/// return new values. Some views will a fancieful offset or calculate the origin fixed to
		/// the instruction call area.
		/// </remarks>
		/// <param name="x">The proposed X-coordinate.</param>
		/// <param name="y">The proposed Y-coordinate.</param>
		/// <returns>The layout origin.</returns>
		protected virtual Point GetLayoutOrigin(int x, int y)
		{
			return new Point(x, y);
		}

		protected override void HookEvents()
		{
			// handle changes in the SelectionService
			if (GlobalSelectionService != null)
			{
				GlobalSelectionService.SelectionChanged += new EventHandler(OnGlobalSelectionChanged);
			}

			IHmiObject addObj = this.primaryGridBase.GetBaseHandle().GetHmiObject(this.context);
			if (addObj != null)
			{
				((IHmiObjectEvents) addObj).ObjectRenamedEvent
					+= new ObjectRenamedEventHandler(this.HandleObjectRenamed);
				((IHmiObjectEvents)addObj).ObjectDeletedEvent
					+= new HmiObjectEventHandler(this.HandleObjectDeleted);
			}

			base.HookEvents();
		}

		/// <summary>
		/// The removal mirrors HookEvents, HookControlEvents and DoConnectViewData. Each removal
		/// has to use the same handler method as the matching hook, or the handler stays attached.
		/// </summary>
		protected virtual void PriSecGridsViewBase_UnHookEvents()
		{
			DoEnterEvent(primaryGridBase, primaryGridBaseEnteredHandler, false);
			DoEnterEvent(secondaryGridBase, secondaryGridBaseEnteredHandler, false);

			this.labelgridctrlLeft.BodyGrid.VerticallyRebuiltEvent -= new VerticallyRebuiltEventHandler(BodyGrid_VerticallyRebuiltEvent);

			IHmiObject addObj = this.primaryGridBase.GetBaseHandle().GetHmiObject(this.context);
			if (addObj != null)
			{
				((IHmiObjectEvents)addObj).ObjectRenamedEvent
					-= new ObjectRenamedEventHandler(this.HandleObjectRenamed);
				((IHmiObjectEvents)addObj).ObjectDeletedEvent
					-= new HmiObjectEventHandler(this.HandleObjectDeleted);
			}

			if (this.primaryGridBase.ViewData != null)
			{
				this.primaryGridBase.ViewData.MatrixChangedEvent -= new MatrixChangedEventHandler(PrimaryGridBaseViewData_MatrixChangedEvent);
			}

			this.primaryGridBase.UnHookEvents();
			this.secondaryGridBase.UnHookEvents();

			this.labelgridctrlLeft.BodyGrid.SelectEvent -= new SelectEventHandler(OnSelectLeftGrid);
			this.labelgridctrlLeft.BodyGrid.BaseControl.MouseDown -=
				new MouseEventHandler(OnLeftGridMouseDown);

			this.labelgridctrlRight.BodyGrid.SelectEvent -= new SelectEventHandler(OnSelectRightGrid);
			this.labelgridctrlRight.BodyGrid.RowInsertedEvent -= new RowInsertedEventHandler(OnrightGridRowInserted);
			this.labelgridctrlRight.BodyGrid.BaseControl.MouseDown -=
				new MouseEventHandler(OnRightGridMouseDown);
			this.labelgridctrlRight.BodyGrid.BaseControl.KeyDown -=
				new KeyEventHandler(OnRightGridKeyDown);

			if (secondaryGridBase.ViewData != null)
			{
				secondaryGridBase.ViewData.MatrixChangedEvent -= new MatrixChangedEventHandler(OnrightGridViewDataMatrixChanged);	
			}

			if (GlobalSelectionService != null)
			{
				GlobalSelectionService.SelectionChanged -= OnGlobalSelectionChanged;
			}          

			if (this.labelgridctrlLeft != null && this.labelgridctrlLeft.BodyGrid != null && this.labelgridctrlLeft.BodyGrid.GridData != null)
			{
				this.labelgridctrlLeft.BodyGrid.GridData.MatrixChangedEvent -= new MatrixChangedEventHandler(OnLeftGridDataMatrixChanged);
			}

			if (this.labelgridctrlLeft != null && this.labelgridctrlLeft.Grid.ColumnHeaders.Count > 0)
			{
				this.labelgridctrlLeft.Grid.ColumnHeaders[0].ColumnChangedEvent -= new ColumnChangedEventHandler(OnLeftColumnChanged);
				this.labelgridctrlLeft.Grid.ColumnHeaders[0].SortedChangeEvent -= new ColumnSortOrderHandler(OnLeftSortedChangedEvent);
			}

			if (this.labelgridctrlRight != null && this.labelgridctrlRight.Grid.ColumnHeaders.Count > 0)
			{
				this.labelgridctrlRight.Grid.ColumnHeaders[0].ColumnChangedEvent -= new ColumnChangedEventHandler(OnRightColumnChanged);
				this.labelgridctrlRight.Grid.ColumnHeaders[0].SortedChangeEvent -= new ColumnSortOrderHandler(OnRightSortedChangedEvent);
			}
		}

		protected virtual void HookControlEvents()
		{
			this.labelgridctrlLeft.BodyGrid.SelectEvent += new SelectEventHandler(OnSelectLeftGrid);
			this.labelgridctrlLeft.BodyGrid.BaseControl.MouseDown +=
				new MouseEventHandler(OnLeftGridMouseDown);

			this.labelgridctrlRight.BodyGrid.SelectEvent += new SelectEventHandler(OnSelectRightGrid);
			this.labelgridctrlRight.BodyGrid.BaseControl.MouseDown +=
				new MouseEventHandler(OnRightGridMouseDown);
			this.labelgridctrlRight.BodyGrid.BaseControl.KeyDown +=
				new KeyEventHandler(OnRightGridKeyDown);

			if (this.labelgridctrlLeft != null && this.labelgridctrlLeft.BodyGrid != null && this.labelgridctrlLeft.BodyGrid.GridData != null)
			{
				this.labelgridctrlLeft.BodyGrid.GridData.MatrixChangedEvent += new MatrixChangedEventHandler(OnLeftGridDataMatrixChanged);
			}

			if (this.labelgridctrlLeft != null && this.labelgridctrlLeft.Grid.ColumnHeaders.Count > 0)
			{
				this.labelgridctrlLeft.Grid.ColumnHeaders[0].ColumnChangedEvent += new ColumnChangedEventHandler(OnLeftColumnChanged);
				this.labelgridctrlLeft.Grid.ColumnHeaders[0].SortedChangeEvent += new ColumnSortOrderHandler(OnLeftSortedChangedEvent);
			}

			if (this.labelgridctrlRight != null && this.labelgridctrlRight.Grid.ColumnHeaders.Count > 0)
			{
				this.labelgridctrlRight.Grid.ColumnHeaders[0].ColumnChangedEvent += new ColumnChangedEventHandler(OnRightColumnChanged);
				this.labelgridctrlRight.Grid.ColumnHeaders[0].SortedChangeEvent += new ColumnSortOrderHandler(OnRightSortedChangedEvent);
			}
		}

		/// <summary>
		/// Selects the given underlying HmiObject of the passed grid.
		/// </summary>
		/// <param name="grid">The base grid.</param>
		/// <param name="hmiObject">The hmiobject.</param>
		private void CreateSelection(IGrid grid, IHmiObject hmiObject)
		{
			try
			{
				if (hmiObject != null && grid != null && grid.Bodies.Count > 0)
				{
					var body = grid.Bodies[0];
					if (body.Columns.Count > 0 && body.GridData != null)
					{
						body.CreateSelection(
							new[]
								{
									body.Columns[0].Identifier
								},
							new object[]
								{
									HmiObjectViewData.ConvertToRowIdentifier(hmiObject.BaseHmiObject)
								});
					}
				}
			}
			catch (SystemException e)
			{
				PriSecGridsViewBaseDebug.LogException(this, e);
			}
		}

		/// <summary>
		/// Selects the given HmiObjectHandle of the passed grid.
		/// </summary>
		/// <param name="grid">The grid.</param>
		/// <param name="handle">The handle.</param>
		private void CreateSelection(IGrid grid, HmiObjectHandle handle)
		{
			// The handle must not be null, because it is dereferenced before any check.
			IHmiObject hmiObject = handle.GetHmiObject(this.context);
			this.CreateSelection(grid, hmiObject);
		}

        /// <summary>
        /// Only the field is assigned here and the base setter is not called. The handle type
        /// decides which grid gets the selection: the primary type first, then the secondary type,
        /// then a folder, which selects the top row of the left body. An empty handle is stored
        /// without selecting anything.
        /// </summary>
        public override HmiObjectHandle SelectedHandle
        {
            get { return base.SelectedHandle; }
            set
            {
                this.selectedHandle = value;
                if (value != HmiObjectHandle.Empty)
                {
                    if (value.HmiType.IsAssignableFrom(primaryGridBase.HmiType))
                    {
                        this.CreateSelection(this.labelgridctrlLeft.Grid, value);
                    }
                    else if (value.HmiType.IsAssignableFrom(secondaryGridBase.HmiType))
                    {
                        this.CreateSelection(this.labelgridctrlRight.Grid, value);
                    }
                    else if (value.HmiType.IsAssignableFrom(TypeResolver.Folder))
                    {                        
                        // This indexes Bodies[0] and Columns[0] directly. The left grid must have
                        // at least one body and one column at this point.
                        var grid = this.labelgridctrlLeft.Grid.Bodies[0];
                        if (grid != null)
                        {
                            grid.CreateSelection(
                                new[]
                                    {
                                        grid.Columns[0].Identifier
                                    },                                
                                new object[]
                                    {
                                        AreaDescription.TopRow
                                    }
                                );
                        }
                    }
                }
            }
        }

		#endregion

		#region Command Target

		/// <summary>
		/// Commands go to the active grid's adapter first. The base view gets them only when the
		/// adapter is missing or does not handle them.
		/// </summary>
		public override bool OnCommand(object sender, CommandArgs commandArgs)
		{
			bool handled = false;
			ICommandTarget cmdTarget = this.ActiveGridBase.GridAdapter;
			if (cmdTarget != null)
			{
				handled = cmdTarget.OnCommand(sender, commandArgs);
			}
			return handled ? handled : base.OnCommand(sender, commandArgs);
		}

		#endregion

		#region Find / Replace

		protected override IGrid GridForFindReplace
		{
			get
			{				
				return this.ActiveGridBase.Grid;
			}
		}

		#endregion

		#region Event Handling

		protected override
			void OnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			base.OnCultureChanged(sender, args);

			this.labelgridctrlLeft.Label.Text = this.primaryGridBase.GridTitle;
			this.labelgridctrlRight.Label.Text = this.secondaryGridBase.GridTitle;
		}

		/// <summary>
		/// Event that will be raised when the cell selection within the grids is changed.
		/// When the new selection is a text property the font dialog needs to know about the
		/// focused item.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnGlobalSelectionChanged(object sender, EventArgs e)
		{
			// This only reacts when this view provides the focus. The current grid's selection may
			// still be empty when the secondary grid's select event came first, so that case is
			// checked before indexing.
			if (GlobalSelectionService.FocusServiceProvider == this)
			{
				HmiObjectHandle textHandle = HmiObjectHandle.Empty;
				object value = null;
				PropertyResults result = PropertyResults.Error |
										 PropertyResults.Unknown |
										 PropertyResults.Denied;

				// the grid selection might be empty, when the Selection-Event of the seconday grid was raised
				// before the selection changed event
				if (this.currentlySelectedGrid != null && this.currentlySelectedGrid.GridData != null &&
					this.currentlySelectedGrid.Selection != null && this.currentlySelectedGrid.Selection.Count > 0)
				{
					// use the currently selected grid to get the current cell
					// if AreaDescription.TopRow/RightColumn or SectionGrid.SingleSelection we have to get
					// the first column and the first row (because we have only one column/row)
					var lcArea = this.currentlySelectedGrid.GridData.RetrieveAreaData(this.currentlySelectedGrid.Selection[0]);
					// Only the first column and first row of the first selected area are examined.
					CellDescription cell = lcArea[lcArea.ContainedArea.ColumnIdentifiers[0],
						(((object[])lcArea.ContainedArea.RowIdentifiers)[0])];
					if (cell != null)
					{
						ObjectAttribute attr = cell.Content;
						string memberName = attr.MemberName;
						var accessObject = attr.ReferringObject as IPropertyAccess;

						if (attr.ReadAttribute() != null && accessObject != null && memberName != string.Empty)
						{
							try
							{
								value = accessObject.GetProperty(memberName, out result);
							}
							catch (Exception ex)
							{
							    PriSecGridsViewBaseDebug.LogException(this, ex);
							}

							if (value != null && value.GetType() == typeof (HmiObjectHandle))
							{
								textHandle = (HmiObjectHandle) value;
								// Make sure we set it only if the value is valid that we got.
								if (result == PropertyResults.Success
								    && ((IPropertyValid)accessObject).IsValid(memberName, value))
								{
								    // Only text and UI text handles are passed to the font dialog.
								    // Every other result, including failed or invalid reads, ends
								    // in SelectedText being set to null.
								    if ((textHandle != HmiObjectHandle.Empty &&
                                         textHandle.HmiType == TypeResolver.TextObject) ||
                                        (textHandle != HmiObjectHandle.Empty &&
                                         textHandle.HmiType == TypeResolver.UITextObject))
								    {
								        GlobalFocusService.SelectedText = textHandle;
								        return;
								    }
								}
								// Else we deliver a null value.
							}
						}
					}
				}

				// Deliver null giving manager a chance to reset font-dialog eventually.
				GlobalFocusService.SelectedText = null;
			}
		}

	    private void OnrightGridRowInserted(object sender, RowCountChangeEventArgs args)
		{
			this.HandleNewRow();
		}

		/// <summary>
		/// A Reset means the row set changed, so the height and the beamer are updated again. A
		/// data change is reported only while the right grid is active.
		/// </summary>
		private void OnrightGridViewDataMatrixChanged(MatrixChangeEventArgs args)
		{
			if (args.EventType == MatrixChangeEventArgs.MatrixChangeType.Reset)
			{
				this.HandleNewRow();
			}
			if (activeGridBase == secondaryGridBase)
			{
				FireDataChangedEvent();
			}
		}

		/// <summary />
		protected void PostProcessLeftGridFocused()
		{
			// The selection is reported again only when another grid was the last one reported,
			// and the body is not disposed. Posted calls can arrive after disposal.
			if ((this.labelgridctrlLeft != null) &&
			    (this.currentlySelectedGrid != this.labelgridctrlLeft.BodyGrid) &&
				this.labelgridctrlLeft.BodyGrid != null && !((Control)this.labelgridctrlLeft.BodyGrid).IsDisposed)
			{
				DoSelection(this.labelgridctrlLeft.BodyGrid, this.labelgridctrlLeft.BodyGrid.Selection);
			}
		}

		/// <summary />
		protected void PostProcessRightGridFocused()
		{
			if ((this.labelgridctrlRight != null) &&
			    (this.currentlySelectedGrid != this.labelgridctrlRight.BodyGrid) &&
				this.labelgridctrlRight.BodyGrid != null && !((Control)this.labelgridctrlRight.BodyGrid).IsDisposed)
			{
				DoSelection(this.labelgridctrlRight.BodyGrid, this.labelgridctrlRight.BodyGrid.Selection);
			}
		}

		/// <summary>
		/// Fires the command for selection to the EditorOverview and parent SnapIns.
		/// </summary>
		protected virtual void DoSelection(IGrid grid, Selection gridSelection)
		{
			if (gridSelection != null && grid != null)
			{
				this.currentlySelectedGrid = grid;

				// here cannot be made a:
				// myGrid.GridData.RetrieveAreaData(AreaDescription.ContentRegion);
				// because the parent FB browser is performing the selection got from the
				// HmiObjectViewData.AreaDescriptionToHmiObjectHandle and needs a 
				// specific description. Thus, all the selected elements are extracted and added
				// in the following way.
				var refs = new ArrayList();
				// For each row, only the first cell whose referring object is new is collected.
				// The break leaves the column loop, so each row adds at most one object and
				// duplicates are skipped.
				foreach (AreaDescription area in gridSelection)
				{
					IAreaData areaData = grid.GridData.RetrieveAreaData(area);
					foreach (object rowIdentifier in (object[])areaData.ContainedArea.RowIdentifiers)
					{
						foreach (string columnIdentifier in areaData.ContainedArea.ColumnIdentifiers)
						{
							if (rowIdentifier != null && columnIdentifier != null)
							{
								CellDescription cell = areaData[columnIdentifier, rowIdentifier];
								if (cell != null && cell.Content != null)
								{
									ObjectAttribute attr = cell.Content;
									if (attr != null && attr.ReferringObject != null &&
										!refs.Contains(attr.ReferringObject))
									{
										refs.Add(attr.ReferringObject);
										break;
									}
								}
							}
						}
					}
				}

				if (refs.Count > 0)
				{
					if (localSelectionService != null)
					{
						localSelectionService.SetSelectedComponents(refs);
					}
				}
				else
				{
					if (localSelectionService != null)
					{
						localSelectionService.SetPrimarySelection(null);
					}
				}
			}
		}

		private void OnSelectRightGrid(object sender, SelectEventArgs args)
		{
			if (args.SelectedAreas.Count > 0)
			{
				Cell c = this.labelgridctrlRight.BodyGrid.Cells[args.SelectedAreas[0].ColumnIdentifiers[0],
					((object[])args.SelectedAreas[0].RowIdentifiers)[0]];
				if (c != null)
				{
					selectedCell = c;
				}
				// Set the value of our GlobalFocusService explicitly since our cells do not have a 
				// DisplayHmiObject. The GlobalFocusService is only interested in Hmi.Text types.
				this.SetGlobalTextSelection(sender, args);

                // Here we decide in which SnapIn we handle the selected cell.
				CellSelected(c);
			}
			else
			{
				GlobalFocusService.SelectedText = null;
			}
			// let parent know of selected handle ...
			this.DoSelection(this.labelgridctrlRight.BodyGrid, args.SelectedAreas);
		}

        // Used for decision how a variable the user has selected in the right grid should be handled.
		private void OnRightGridMouseDown(object sender, MouseEventArgs me)
		{
			this.selectedCell = this.labelgridctrlRight.BodyGrid.HitTest(new Point(me.X, me.Y));
			this.secondaryGridBase.HandleGridSelection(new[] { selectedCell });
			CellSelected(this.selectedCell);
			CellClicked(selectedCell);
		}
        
		private void OnLeftGridMouseDown(object sender, MouseEventArgs me)
		{
			this.selectedCell = labelgridctrlLeft.BodyGrid.HitTest(new Point(me.X, me.Y));
			CellClicked(this.selectedCell);
		}        

        // Only the spacebar hands the selected cell over to the right grid.
		private void OnRightGridKeyDown(object sender, KeyEventArgs ke)
		{			
			if (ke.KeyCode == Keys.Space)
			{
				this.secondaryGridBase.HandleGridSelection(new[] { this.selectedCell });
				this.CellSelected(this.selectedCell);
			}
		}

		/// <summary>
		/// Unlike the global handler, nothing catches an exception from GetProperty here. The
		/// sender must be an IGrid with at least one selected area.
		/// </summary>
		private void SetGlobalTextSelection(object sender, SelectEventArgs args)
		{
			HmiObjectHandle textHandle = HmiObjectHandle.Empty;
			object value;
			PropertyResults result;

			IAreaData areaData = ((IGrid)sender).GridData.RetrieveAreaData(args.SelectedAreas[0]);
			CellDescription cell = areaData[areaData.ContainedArea.ColumnIdentifiers[0],
				((object[])areaData.ContainedArea.RowIdentifiers)[0]];
			if (cell != null)
			{
				ObjectAttribute attr = cell.Content;
				string memberName = attr.MemberName;
				var accessObject = attr.ReferringObject as IPropertyAccess;

				if (attr.ReadAttribute() != null && accessObject != null && memberName != string.Empty)
				{
					value = accessObject.GetProperty(memberName, out result);
					if (value != null && value.GetType() == typeof (HmiObjectHandle))
					{
						textHandle = (HmiObjectHandle) value;
						// Make sure we set it only if the value is valid that we got.
						if (result == PropertyResults.Success
							&& ((IPropertyValid)accessObject).IsValid(memberName, value))
						{
                            if ((textHandle != HmiObjectHandle.Empty &&
                                 textHandle.HmiType == TypeResolver.TextObject) ||
                                (textHandle != HmiObjectHandle.Empty &&
                                 textHandle.HmiType == TypeResolver.UITextObject))
							{
								GlobalFocusService.SelectedText = textHandle;
								return;
							}
						}
					}
				}
			}

			// otherwise set it null to let global selection service recognize change.
			GlobalFocusService.SelectedText = null;
		}

		/// <summary>
		/// Will be called, when the user selected something in the least grid.
		/// </summary>
		/// <param name="sender">The event's sender.</param>
		/// <param name="args">The select event args.</param>
		private void OnSelectLeftGrid(object sender, SelectEventArgs args)
		{
			// A non-empty selection shows the right grid and the beamer. An empty one hides them
			// and clears the text selection. The beamer moves only when the primary base returns
			// changed rows.
			if (args != null)
			{
				try
				{
					if (args.SelectedAreas.Count > 0)
					{
						if (this.labelgridctrlRight != null)
						{
							this.labelgridctrlRight.Visible = true;
						}
						if (this.beamerControl != null)
						{
							this.beamerControl.Visible = true;
						}
						Cell c = this.labelgridctrlLeft.BodyGrid.Cells[args.SelectedAreas[0].ColumnIdentifiers[0],
							((object[])args.SelectedAreas[0].RowIdentifiers)[0]];

						// call the grid pair handler with the selected row
						Row[] changedRows = this.primaryGridBase.HandleGridSelection(new[] { c });

						// Update selected row in property browser and update the grid (especially changing variables)
						if ((changedRows != null) && (changedRows.Length > 0))
						{
							this.selectedleftRow = changedRows[0];
							SetBeamer();
						}

						// Set the value of our GlobalFocusService explicitly since our cells do not have a 
						// DisplayHmiObject. the GlobalFocusService is only interested in Hmi.Text types
						this.SetGlobalTextSelection(sender, args);

                        // Here we decide in which SnapIn we handle the selected cell.
						CellSelected(c);
					}
					else
					{
						// otherwise set it null to let global selection service recognize change.
						GlobalFocusService.SelectedText = null;
						if (this.labelgridctrlRight != null)
						{
							this.labelgridctrlRight.Visible = false;
						}
						if (this.beamerControl != null)
						{
							this.beamerControl.Visible = false;
						}
					}

					// let parent know of selected handle...
					DoSelection(this.labelgridctrlLeft.BodyGrid, args.SelectedAreas);
				}
				catch (SystemException e)
				{
					PriSecGridsViewBaseDebug.LogException(this, e);
				}
			}
		}

		/// <summary>
		/// A data-changed event is raised only when the active grid base actually changes. The
		/// follow-up selection is posted with BeginInvoke so it runs after focus handling has
		/// finished.
		/// </summary>
		private void PrimaryGridbase_Entered(object sender, EventArgs args)
		{
			if (activeGridBase != primaryGridBase)
			{
				FireDataChangedEvent();
			}
			this.ActiveGridBase = this.primaryGridBase;
			if (this.primaryGridBase.Grid is Control)
			{
				((Control)this.primaryGridBase.Grid).BeginInvoke(
					new System.Windows.Forms.MethodInvoker(PostProcessLeftGridFocused));
			}
		}

		private void SecondaryGridbase_Entered(object sender, EventArgs args)
		{
			if (activeGridBase != secondaryGridBase)
			{
				FireDataChangedEvent();
			}
			this.ActiveGridBase = this.secondaryGridBase;
			if (this.secondaryGridBase.Grid is Control)
			{
				((Control)this.secondaryGridBase.Grid).BeginInvoke(
					new System.Windows.Forms.MethodInvoker(PostProcessRightGridFocused));
			}
		}

		/// <summary>
		/// A rebuild matters only when the active grid's visible column count differs from the
		/// stored visibleColumnIds count.
		/// </summary>
		private void OnLeftGridHorizontallyRebuilt(object sender, EventArgs e)
		{
			if (activeGridBase == primaryGridBase && this.primaryGridBase != null &&
                this.primaryGridBase.BodyGrid != null &&
			   (this.visibleColumnIds.Count != this.primaryGridBase.BodyGrid.VisibleColumns.Count))
			{
				FireDataChangedEvent();
			}
		}

        private void OnRightGridHorizontallyRebuilt(object sender, EventArgs e)
        {
            if (activeGridBase == secondaryGridBase && this.secondaryGridBase != null &&
                this.secondaryGridBase.BodyGrid != null &&
               (this.visibleColumnIds.Count != this.secondaryGridBase.BodyGrid.VisibleColumns.Count))
            {
                FireDataChangedEvent();
            }
        }
		
		private void OnLeftGridDataMatrixChanged(MatrixChangeEventArgs args)
		{
			if (activeGridBase == primaryGridBase)
				FireDataChangedEvent();
		}

		private void OnLeftColumnChanged(object sender, ColumnChangedEventArgs args)
		{
			if (activeGridBase == primaryGridBase)
				FireDataChangedEvent();
		}

		private void OnLeftSortedChangedEvent(object sender, EventArgs args)
		{
			if (activeGridBase == primaryGridBase)
				FireDataChangedEvent();
		}

		private void OnRightColumnChanged(object sender, ColumnChangedEventArgs args)
		{
			if (activeGridBase == secondaryGridBase)
				FireDataChangedEvent();
		}

		private void OnRightSortedChangedEvent(object sender, EventArgs args)
		{
			if (activeGridBase == secondaryGridBase)
				FireDataChangedEvent();
		}

		private void HandleObjectRenamed(object sender, ObjectRenamedEventArgs args)
		{
			this.SetFrameTitle(this.GetViewName());
		}

		/// <summary>
		/// Deleting the viewed object marks the title and then disposes this view at once. Nothing
		/// should touch the view after this handler runs.
		/// </summary>
		private void HandleObjectDeleted(object sender, HmiObjectEventArgs args)
		{
			this.SetFrameTitle(this.GetViewName() + "(Deleted!)");
			this.Dispose(true);
		}

		/// <summary>
		/// While a cell in the secondary grid is being edited, primary matrix changes are ignored,
		/// so the left selection does not jump during the edit.
		/// </summary>
		private void PrimaryGridBaseViewData_MatrixChangedEvent(MatrixChangeEventArgs args)
		{
			// Ignore any changes while an edit operation is ongoing in the secondary grid.
			if (secondaryGridBase == null || secondaryGridBase.BodyGrid == null ||
				!secondaryGridBase.BodyGrid.IsEditOperationOngoing)
			{
				// We are only interested in adding new elements.
				if (args.EventType == MatrixChangeEventArgs.MatrixChangeType.Reset &&
					args.NumOfElements > 0 && ((object[])args.Identifiers).Length > 0)
				{
					IHmiObject rowObject =
                        HmiObjectViewData.ConvertToIHmiObject(((object[])args.Identifiers)[0], this.context);
					if (rowObject.Internal == false && rowObject.Deleted == false)
					{
						this.CreateSelection(this.primaryGridBase.Grid, rowObject);
					}
				}
			}
		}

		protected Control beamerControl
		{
			get
			{
				return this.layoutadapter.BeamerControl;
			}
		}

		protected virtual bool UseLegacyRightGridHeightSynchronization
		{
			get { return true; }
		}

		/// <summary>
		///  Sets the height of red grid so that if it can be displayed completely, then the height is set 
		/// to fit all the rows.
		/// Otherwise, it is set to the height of the green grid.
		/// </summary>		
		public void SetRightGridHeight()
		{
			// A derived view can turn this sizing off by overriding the property to return false.
			// Nothing is then queued.
			if (!UseLegacyRightGridHeightSynchronization)
				return;

			IWorkbenchFrame frame = this.context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
			if (frame != null && frame.MainFrame != null)
			{
				// We use an asynchronous call here because the method does only operates correctly
				// when the tool handles the message queue
				frame.MainFrame.BeginInvoke(
					new TemporizeSetRightGridHeightDelegate(TemporizeSetRightGridHeight));
			}
		}

		private delegate void TemporizeSetRightGridHeightDelegate();

		/// <summary>
		/// Runs from the main frame's message queue, so row height, label height and left grid
		/// height are read after pending layout has been applied. Any exception is logged and the
		/// right grid keeps its current height.
		/// </summary>
		private void TemporizeSetRightGridHeight()
		{
			try
			{
				if (this.labelgridctrlRight.BodyGrid.Rows != null)
				{
					int rowHeight = this.labelgridctrlRight.BodyGrid.RowHeight;

					// The right grid gets room for every data row, its label and column header,
					// plus one more row, or two when the default input row is shown. With a row
					// height of 20, 5 rows, a 20 label and a 22 header and an input row: 5*20 + 20
					// + 22 + 40 = 182.
					int height = this.secondaryGridBase.ViewData.GetRowCount()*rowHeight
								 + this.labelgridctrlRight.Label.Height +
				                this.labelgridctrlRight.GridColumnHeight +
				                ((this.labelgridctrlRight.BodyGrid.DefaultInputRow)
				                     ? (2*rowHeight)
				                     : (rowHeight));

					// The right grid is never taller than the left grid. When the computed height
					// reaches or passes the left grid's height, it takes the left height instead.
					if (height < this.labelgridctrlLeft.Height)
					{
						this.labelgridctrlRight.Height = height;
					}
					else
					{
						this.labelgridctrlRight.Height = this.labelgridctrlLeft.Height;
					}
				}
			}
			catch (SystemException e)
			{
				PriSecGridsViewBaseDebug.LogException(this, e);
			}
		}		

		/// <summary>
		/// The beamer's origin is the top of the left label grid plus the vertical center of the
		/// selected left row. When no left row has been selected yet, nothing is done.
		/// </summary>
		private void SetBeamer()
		{
			if (selectedleftRow != null)
			{
				BeamOrigin = this.labelgridctrlLeft.Top + this.labelgridctrlLeft.GetRowCenter(selectedleftRow);
				layoutadapter.SetBeamer(BeamOrigin);
			}
		}

		/// <summary>
		/// Height comes before the beamer. The height change itself is queued, so the beamer uses
		/// the heights that apply at this moment.
		/// </summary>
		private void HandleNewRow()
		{
			// in order to adapt the height of the GridView
			this.SetRightGridHeight();
			// in order to adapt the beamer layout
			this.SetBeamer();
		}

		/// <summary>
		/// Sets the ViewHeadLine Height (if it isn't null) so that the text fits exactly in it. This means
		/// the font of the ViewHeadLine determines its height.
		/// </summary>
		private void SetViewHeadLineHeight()
		{
			// We want this to pass the Vista GUID test so we need to measure
			// the string exactly as we define the control, see TIA-45567.
			if (viewHeadline != null && viewHeadline.IsHandleCreated)
			{
				// The headline height follows the measured string height of its own font,
				// converted to an integer.
				SizeF stringSize;
				using (Graphics graphics = Graphics.FromHwnd(viewHeadline.Handle))
				{
					stringSize = graphics.MeasureString(
						viewHeadline.HeadLineText, viewHeadline.HeadLineFont);
				}

				// We want this to pass the Vista GUID test in both directions so we
				// set exactly the height of the string, see TIA-45567.
				viewHeadline.Height = System.Convert.ToInt32(stringSize.Height);
			}
		}

		/// <summary>
		/// Handles the add or remove the EnterEvents of the GridBase controls
		/// </summary>
		/// <param name="gridBase"></param>
		/// <param name="eventHandler"></param>
		/// <param name="hook"></param>
		private void DoEnterEvent(IGridBase gridBase, EventHandler eventHandler, bool hook)
		{
			DoEnterEvent(gridBase.Grid, eventHandler, hook);
			DoEnterEvent(gridBase.BodyGrid, eventHandler, hook);
			if (gridBase.GridAdapter != null)
			{
				DoEnterEvent(gridBase.GridAdapter.RowHeader, eventHandler, hook);
				DoEnterEvent(gridBase.GridAdapter.ColumnHeader, eventHandler, hook);
			}
		}

		/// <summary>
		/// Adds or removes the EnterEvents of the Grid control
		/// </summary>
		/// <param name="grid"></param>
		/// <param name="eventHandler"></param>
		/// <param name="hook"></param>
		private void DoEnterEvent(IGrid grid, EventHandler eventHandler, bool hook)
		{
			if (grid != null && grid.BaseControl != null)
			{
				if (hook)
				{
					grid.BaseControl.Enter += eventHandler;
				}
				else
				{
					grid.BaseControl.Enter -= eventHandler;
				}
			}
		}

		/// <summary>
		/// Used to keep track for activating grids depending on current focus.
		/// </summary>
		protected IGridBase ActiveGridBase
		{
			// The first read makes the primary base active and raises a data-changed event, so
			// even a getter call can have side effects.
			get
			{
				if (this.activeGridBase == null)
				{
					// initial active grid base will be primaryGridBase
					ActiveGridBase = primaryGridBase;
					FireDataChangedEvent();
				}
				return this.activeGridBase;
			}
			set
			{
				// Headers and bodies are activated only when the value really changes, first
				// turning off the old grid.
				if (this.activeGridBase != value)
				{
					IGridBase oldGridBase = this.activeGridBase;
					this.activeGridBase = value;
					ShiftActivation(oldGridBase, this.activeGridBase);
				}
			}
		}

		/// <summary>
		/// Helper method for active state of all headers and selection rectangle of parameter grid.
		/// </summary>
		/// <param name="grid"></param>
		/// <param name="active"></param>
		protected void ActivateContainerGrid(IGrid grid, bool active)
		{
			if (grid != null)
			{
				if (grid.ColumnHeaders != null)
				{
					foreach (var colHeader in grid.ColumnHeaders)
					{
						((IGrid)colHeader).Active = active;
					}
				}
				if (grid.RowHeaders != null)
				{					
					foreach (var rowHeader in grid.RowHeaders)
					{
						((IGrid)rowHeader).Active = active;
					}
				}
				if (grid.Bodies != null)
				{					
					foreach (var body in grid.Bodies)
					{
						((IGrid)body).Active = active;
					}
				}
			}
		}

		/// <summary>
		/// Activates/deactivates the grids depending on primaryGridBase or secondaryGridBase focus.
		/// </summary>
		/// <param name="oldBase"></param>
		/// <param name="newBase"></param>
		protected void ShiftActivation(IGridBase oldBase, IGridBase newBase)
		{
			if (oldBase != null)
			{
				ActivateContainerGrid(oldBase.Grid, false);
			}
			if (newBase != null)
			{
				ActivateContainerGrid(newBase.Grid, true);
			}
		}

		/// <summary>
		/// React on GlobalFocusChanged to deactivate/activate grids.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnGlobalFocusChanged (object sender, EventArgs e)
		{
			// The cached field is used here and not the lazy property, so nothing happens until
			// the service has been resolved once.
			if (globalFocusService != null)
			{
				if (globalFocusService.ActiveView != null && globalFocusService.ActiveView.Control == this)
				{
					if (ActiveGridBase != null)
					{
						ActivateContainerGrid(ActiveGridBase.Grid, true);
					}
				}
				else
				{
					if (ActiveGridBase != null)
					{
						ActivateContainerGrid(ActiveGridBase.Grid, false);
					}
				}
			}
		}

		protected override void OnDeviceTypeChanged(object source, DeviceTypeChangeEventArgs args)
		{
			if (primaryGridBase != null)
			{
				primaryGridBase.HandleDeviceTypeChange(source, args);
			}

			if (secondaryGridBase != null)
			{
				secondaryGridBase.HandleDeviceTypeChange(source, args);
			}

			base.OnDeviceTypeChanged(source, args);
		}

        /// <summary>
        /// This method can be called to override the service SelectionService
        /// that is fixed to the global SelectionService during the DoInitialize.
        /// </summary>
        /// <param name="localSelSrv">The local selection service</param>
        public void OverrideLocalSelectionService(LocalSelectionService localSelSrv)
        {
            // Any registered selection service is replaced, so later lookups through the context
            // get the local service.
            ISelectionService ssTemp = context.GetService(typeof(ISelectionService)) as ISelectionService;
            IServiceContainer svcContainer = context;

            if(ssTemp != null)
            {
            svcContainer.RemoveService(typeof(ISelectionService));
            }

            svcContainer.AddService(typeof(ISelectionService), localSelSrv);
            localSelectionService = localSelSrv;
        }

		/// <summary>
		/// The SetBeamer is being called when the BodyGrid has been rebuilt vertically. This is necessary 
		/// for example when the user starts scrolling which means that the selected row is not at the y level
		/// it were supposed to be.
		/// </summary>
		private void BodyGrid_VerticallyRebuiltEvent(object sender, EventArgs e)
		{
			this.SetBeamer();
		}

		#endregion
	}
}
