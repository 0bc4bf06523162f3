using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Dynamics;
using Siemens.Welrator.Hmi.Utah.Framework.InterfacesUI;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
	/// <summary>
	/// Grid for picking one object from a folder. Rows that are not valid for the edited property
	/// are made read-only, and a floating button next to the selected row opens that row's property
	/// dialog.
	/// </summary>
	public class InstanceViewObjectPicker : InstanceViewGrid
	{
		/// <summary>
		/// Empty-Selector for managers that should not provide data to a selector
		/// </summary>
		public static IHmiObjectMemberSelector EmptyCollectionSelector = new MemberSelector();

		#region members

		private string propertyName = string.Empty;
		private FloatingButton floatingButton = null;
		private object startRowIndent = AreaDescription.TopRow;
		private object selectedInstance = null;
		private bool shouldValidate = false;
		private bool isArrayTagEnabled = false;
		private bool isStructureTagEnabled = false;
		private Row rowUnderMouse = null;
		private bool currentSelectedRowExpanded = false;
		private Cell currentCellUnderMouse = null;
		private IPropertyDialog propertyDialog = null;
		#endregion members

		#region instance life cycle

		/// <summary>
		/// Parameterless path: no context, validation stays off, and the floating button is always
		/// added.
		/// </summary>
		public InstanceViewObjectPicker()
			: base()
		{
			IgnoreGlobalFocusService = true;
			AddFloatingButton();
			// Tab on the last cell moves focus out of the grid, so the floating button can be
			// reached.
			Bodies[0].LeaveGridOnLastCellTabKey = true;

			SetDefaultRow();
		}

		public InstanceViewObjectPicker(IContext currentContext,
										bool addButton,
										string propertyName,
										ValidationStyle validationStyle,
										object selectedInstance,
										bool isArrayTagEnabled,
                                        bool isStructureTagEnabled)
            : base(currentContext)
		{
			IgnoreGlobalFocusService = true;
			if (Bodies[0] != null)
			{
				// Clearing every editor means a click only selects a row and never opens an
				// in-place edit.
				foreach (Column column in Bodies[0].Columns)
				{
					column.Editor = null;
				}
			}
			this.selectedInstance = selectedInstance;
			Font = FontGenerator.GenerateFont("Arial", 10);
			this.propertyName = propertyName;
			this.isArrayTagEnabled = isArrayTagEnabled;
			this.isStructureTagEnabled = isStructureTagEnabled;

			infoType = "VisibleInObjectPickerInstanceView";

			Bodies[0].SelectionMode = GridControl.SelectionMode.SingleRow;
			Bodies[0].RowHeight = 20;

			// Without the button, placement and enabling leave floatingButton alone.
			if (addButton)
			{
				AddFloatingButton();
			}

			Bodies[0].HandleTabKey = false;

			// Must run after propertyName and selectedInstance are set, because filtering and
			// validation read them later.
			SetShouldValidate(validationStyle);

			AddDefaultIcon();
		}

		protected override void Dispose(bool dispose)
		{
			if (dispose)
			{
				if ((Bodies != null) && Bodies[0].GridData != null)
				{
					// Grid data is disposed and detached before base disposal, so the base never
					// sees disposed data.
					Bodies[0].GridData.Dispose();
					Bodies[0].GridData = null;
				}
				propertyDialog = null;
				if (floatingButton != null)
				{
					Controls.Remove(floatingButton);
					floatingButton.Click -= FloatingButton_Click;
					// The image is a bitmap created by SetIcon from the icon, so this control
					// disposes it.
					if (floatingButton.Image != null)
					{
						floatingButton.Image.Dispose();
						floatingButton.Image = null;
					}

					floatingButton.Image = null;
					floatingButton.Dispose();
					floatingButton = null;
				}
			}
			base.Dispose(dispose);
		}
		#endregion Instance Life Cycle

		#region public Properties/Methods

		/// <summary>
		/// All transfer parameters, which are injected from our PropertyViews are correct
		/// Transfer parameters means the external parameters, which are injected into the base init method from PV
		/// </summary>
		public ValidationStyle ValidationStyleNew
		{
			get
			{
				return this.validationStyle;
			}
			set
			{
				// The setter only changes the style for Parent, Children and AllObjects; other
				// values are ignored.
				SetShouldValidate(value);
			}
		}

		/// <summary>
		/// Sets or gets the selected instance, i.e. the instance where the InstanceViewGrid contents for this class depends on.
		/// </summary>
		public object SelectedInstance
		{
			get
			{
				return this.selectedInstance;
			}
			set
			{
				this.selectedInstance = value;
			}
		}

		/// <summary>
		/// Gets value that indicates if floating button has focus
		/// </summary>
		public bool IsFloatingButtonFocused
		{
			get
			{
				if (floatingButton != null && floatingButton.Focused)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// defines the default row within the grid
		/// </summary>
		public void SelectDefaultRow(IHmiObject selectedObject)
		{
			IHmiObject hmiObject = selectedObject;
			if (hmiObject != null)
			{
				// A given object is selected by its row identifier; with null the selection falls
				// back to the top row.
				this.Bodies[0].CreateSelection(AreaDescription.AllColumns,
					new object[] { HmiObjectViewData.ConvertToRowIdentifier(hmiObject.BaseHmiObject) });
			}
			else
			{
				this.Bodies[0].CreateSelection(AreaDescription.AllColumns, new object[] { this.startRowIndent });
			}
		}

		#region UserControl handling

		/// <summary>
		/// Updates all grid data, when a new ObjectPickerGrid is activated
		/// </summary>
		/// <param name="collection">the collection whose objects are shown in the grid</param>
		public void NewNodeSelected(IHmiObjectCollection collection)
		{
			// GetNewNodeSelectedViewData disposes the previous data first, so only one data
			// container is alive at a time.
			this.Bodies[0].GridData = GetNewNodeSelectedViewData(collection);
			this.Bodies[0].Rebuild();

			// The selection is restored only after Rebuild, because row identifiers change with
			// the new data.
			SetLocalSelection();
		}

		/// <summary>
		/// Updates all grid data, when a new HmiFolderGrid is activated
		/// </summary>
		/// <param name="selectedHmiFolder">the currently selected folder</param>
		/// <param name="anyObjectOnDevice">any object on device is needed here to set the currentDevice of the base FolderGrid</param>
		/// <param name="newEmptyItemString">identifier for the new empty item</param>
		/// <param name="newEmptyItemType">selector type which is used to determine if the empty item is required</param>
		/// <param name="selector">filter definition</param>
		/// <param name="customDefinedPropertyName">name of the custom defined property, which the dialog transmitted</param>
		public void NewNodeSelected(IHmiFolder selectedHmiFolder,
									IHmiObject anyObjectOnDevice,
									string newEmptyItemString,
									Type newEmptyItemType,
									IHmiObjectMemberSelector selector,
									string customDefinedPropertyName)
		{
			// The empty-item state is reset on every call, so an earlier folder's empty item never
			// carries over.
			this.emptyItemRequired = false;
			this.emptyItemString = string.Empty;
			this.userDefinedSelector = selector;
			// Device precedence: the given object's device, then the existing device, and only
			// then the folder's device.
			if ((anyObjectOnDevice != null) && (anyObjectOnDevice.Device != null))
			{
				this.currentDevice = anyObjectOnDevice.Device;
			}
			else if (this.currentDevice == null)
			{
				if (selectedHmiFolder != null && selectedHmiFolder.Device != null)
				{
					this.currentDevice = selectedHmiFolder.Device;
				}
			}

			// The empty item is required only when both its string and its type are given.
			if ((newEmptyItemString != null) && (newEmptyItemType != null))
			{
				this.emptyItemString = newEmptyItemString;
				this.emptyItemRequired = true;
			}

			// Columns exist only after the base rebuild, so the custom column swap has to come
			// after this call.
			base.NewNodeSelected(selectedHmiFolder);

			Column nameColumn = this.Bodies[0].Columns[InstanceViewGrid.NameColumnName];
			if (customDefinedPropertyName != string.Empty)
			{
				this.customDefinedPropertyName = customDefinedPropertyName;

                if (this.Bodies[0].Columns[CustomDefinedPropertyName] == null)
                {
                    if (nameColumn != null)
                    {
                        // The custom column is inserted before the name column. The hierarchy is
                        // moved onto it before the name column is deleted, so the tree column is
                        // never missing.
                        this.Bodies[0].AddColumn(new UITypeCellPainter(currentContext), null, customDefinedPropertyName, nameColumn);
                        SetHierarchyColumnAndStyle();
                        this.Bodies[0].DeleteColumn(InstanceViewGrid.NameColumnName);
                    }
                }
			}
			else
			{
				// Without a custom name, the name column itself serves as the custom-defined
				// property column.
				this.customDefinedPropertyName = InstanceViewGrid.NameColumnName;
			}
		}

		/// <summary>
		/// Also hooked to the horizontal rebuild, so the read-only state and the button position
		/// are recomputed after every rebuild.
		/// </summary>
		public void OnVerticalRebuild(object sender, EventArgs args)
		{
			if (this.Bodies[0] != null && this.Bodies[0].Rows != null)
			{
				bool found = false;
				IPropertyValid propertyValidObject = null;
				if (shouldValidate)
				{
					propertyValidObject = GetPropertyValidObject();
				}

				for (int i = 0; i < this.Bodies[0].Rows.Count; i++)
				{
					IHmiObject currentObject = this.Bodies[0].Rows[i].Identifier as IHmiObject;
					if (currentObject == null)
					{
						currentObject = HmiObjectViewData.ConvertToIHmiObject(this.Bodies[0].Rows[i].Identifier, this.currentContext);
					}

					// Only the first empty-handle row is treated as the empty item and left
					// untouched. Later empty-handle rows are validated like any other row.
					if (this.emptyItemRequired &&
						!found &&
						currentObject != null &&
						currentObject.Handle == HmiObjectHandle.Empty)
					{
						found = true;
						continue;
					}

					bool isValid = true;
					// The property validator is asked only for rows of the source type or the
					// screen module tag type. Other rows fall through to the array and structure
					// checks.
					if (propertyValidObject != null &&
						(currentObject.BaseHmiObject.HmiType == this.SourceType ||
						(TypeResolver.ScreenModuleTag != null &&
						currentObject.BaseHmiObject.HmiType == TypeResolver.ScreenModuleTag)))
					{
						MultiLanguageStringData outParam = null;
						isValid = propertyValidObject.IsValid(this.propertyName, currentObject.BaseHmiObject.Handle, out outParam, ValidationScenario.Transfer);
					}
					else
					{
						IHmiTag tag = currentObject as IHmiTag;
						// Array tags (ArrayCount > 1) are checked first. Rows that are neither
						// array nor structure tags stay valid.
						if (tag != null && tag.ArrayCount > 1)
						{
							isValid = this.isArrayTagEnabled;
						}
						else
						{
							IHmiTag structTag = currentObject as IHmiTag;
							if (structTag != null &&
								structTag.IsStructure)
							{
								isValid = this.isStructureTagEnabled;
							}
						}
					}

					if (isValid)
					{
						EnableRow(this.Bodies[0].Rows[i]);
					}
					else
					{
						DisableRow(this.Bodies[0].Rows[i]);
					}
				}
				// The rebuild can move the selected row, so the button is placed again.
				UpdateFloatingButtonPosition();
			}
		}

		/// <summary>
		/// disables all cells of the row
		/// </summary>
		/// <param name="row">row to be disabled, if row is null nothing happens.</param>
		public void DisableRow(Row row)
		{
			if (row != null)
			{
				foreach (Cell cell in row.ContainedCells)
				{
					// Only the restriction flag is changed. IsRowDisabled reads the same flag
					// back.
					cell.CellData.CellRestriction = CellDescription.CellRestrictions.ReadOnly;
				}
			}
		}

		/// <summary>
		/// enables all cells of the row
		/// </summary>
		/// <param name="row">row to be enabled, if row is null nothing happens.</param>
		public void EnableRow(Row row)
		{
			if (row != null)
			{
				foreach (Cell cell in row.ContainedCells)
				{
					cell.CellData.CellRestriction = CellDescription.CellRestrictions.Editable;
				}
			}
		}

		/// <summary>
		/// Indicates if a new row is selected inside the grid e.g. used 
		/// from the row change validation
		/// </summary>
		/// <returns></returns>
		public bool CanClick()
		{
			// A click counts only on a real cell, on an enabled row, and when the click did not
			// expand or collapse the row.
			bool clickAllowed = false;
			if (currentCellUnderMouse != null && currentCellUnderMouse.CellData != null)
			{
				// IsHierarchyChanged records the new expanded state, so calling it again for the
				// same toggle returns false.
				if (!IsRowDisabled() && !IsHierarchyChanged())
				{
					clickAllowed = true;
				}
			}

			return clickAllowed;
		}

		/// <summary>
		/// Indicates if a new row can be selected inside the grid (e.g. has to check through the "Endlichsleife" 
		/// of our software if somebody likes to set the selection to another row
		/// In case of false nothing happen in gridcontrol (i.e. the old selection is held)
		/// </summary>
		/// <returns></returns>
		public bool CanSelect()
		{
			bool selectAllowed = false;
			// Refusing the selection leaves the previous selection in place.
			if (!IsRowDisabled())
			{
				selectAllowed = true;
			}

			return selectAllowed;
		}

		/// <summary>
		/// checks if the current row is disabled
		/// </summary>
		/// <returns>true if disabled, false if not</returns>
		public bool IsRowDisabled()
		{
			bool disabled = false;
			if (this.Bodies[0].Selection != null)
			{
				// Only the first row identifier of the first selection area is checked.
				object selected = ((object[])this.Bodies[0].Selection[0].RowIdentifiers)[0];
				if (selected != null)
				{
					disabled = IsRowDisabled(this.Bodies[0].Rows[selected]);
				}
			}

			return disabled;
		}

		/// <summary>
		/// checks if the given row is disabled
		/// </summary>
		/// <param name="row">row to check</param>
		/// <returns>true if disabled, false if not</returns>
		public bool IsRowDisabled(Row row)
		{
			// A null row, or a row without cells, counts as disabled. A row is enabled as soon as
			// one cell lacks the ReadOnly bit.
			bool disabled = true;
			if (row != null)
			{
				foreach (Cell cell in row.ContainedCells)
				{
					if ((cell.CellData.CellRestriction & CellDescription.CellRestrictions.ReadOnly) == 0)
					{
						disabled = false;
						break;
					}
				}
			}

			return disabled;
		}

		public void UpdateFloatingButtonPosition()
		{
			if ((this.Bodies[0].Selection != null))
			{
				// Same selection lookup as IsRowDisabled; with no selection the button stays where
				// it is.
				object selected = ((object[])this.Bodies[0].Selection[0].RowIdentifiers)[0];
				if (selected != null)
				{
					PlaceButton(this.Bodies[0].Rows[selected]);
				}
			}
		}

		/// <summary>
		/// Stores grid dependent settings
		/// </summary>
		public void StoreSettings(Hashtable cacheTable)
		{
			if (this.Bodies[0].Columns[columnIconName] != null)
			{
				// Hashtable.Add throws on a key that is already present, so cacheTable must not
				// already hold these column names.
				cacheTable.Add(columnIconName, this.Bodies[0].Columns[columnIconName].Width);
			}
			if (this.Bodies[0].Columns[CustomDefinedPropertyName] != null)
			{
				cacheTable.Add(CustomDefinedPropertyName, this.Bodies[0].Columns[CustomDefinedPropertyName].Width);
			}
			if (this.Bodies[0].Columns[columnInfoName] != null)
			{
				cacheTable.Add(columnInfoName, this.Bodies[0].Columns[columnInfoName].Width);
			}
			if (this.Bodies[0].Columns[columnDataTypeName] != null)
			{
				cacheTable.Add(columnDataTypeName, this.Bodies[0].Columns[columnDataTypeName].Width);
			}
		}

		/// <summary>
		/// Restores grid dependent settings
		/// </summary>
		public void RestoreSettings(Hashtable cacheTable)
		{
			// Each missing key falls back to the default width. Stored values must be boxed ints,
			// or the casts throw.
			if (cacheTable != null)
			{
				if (cacheTable.Contains(columnIconName))
				{
					// These columns are assumed to exist. A missing icon, name or info column
					// throws here.
					this.Bodies[0].Columns[columnIconName].Width = (int)cacheTable[columnIconName];
				}
				else
				{
					this.Bodies[0].Columns[columnIconName].Width = columnIconWidth;
				}

                if (cacheTable.Contains(CustomDefinedPropertyName))
                {
                    this.Bodies[0].Columns[CustomDefinedPropertyName].Width = (int)cacheTable[CustomDefinedPropertyName];
                }
                else
                {
                    this.Bodies[0].Columns[CustomDefinedPropertyName].Width = columnNameWidth;
                }

                if (cacheTable.Contains(columnInfoName))
                {
                    this.Bodies[0].Columns[columnInfoName].Width = (int)cacheTable[columnInfoName];
                }
                else
                {
                    this.Bodies[0].Columns[columnInfoName].Width = columnInfoWidth;
                }

                // The data type column is optional, so its width is set only when the column is
                // present.
                if (this.Bodies[0].Columns.IndexOf(columnDataTypeName) > -1)
                {
                    if (cacheTable.Contains(columnDataTypeName))
                    {
                        this.Bodies[0].Columns[columnDataTypeName].Width = (int)cacheTable[columnDataTypeName];
                    }
                    else
                    {
                        this.Bodies[0].Columns[columnDataTypeName].Width = columnDataTypeWidth;
                    }
                }
			}
		}

		#endregion UserControl handling
		#endregion public Properties/Methods

		#region hooking/unhocking events

		protected override void SetDefaultRow()
		{
			// No input row, so the grid never shows a blank row for creating objects.
			Bodies[0].DefaultInputRow = false;
		}

		protected override void HookEvents()
		{
			base.HookEvents();
			this.Bodies[0].VerticallyRebuiltEvent += this.OnVerticalRebuild;
			// Both rebuild events share one handler, and UnHookEvents removes both.
			this.Bodies[0].HorizontallyRebuiltEvent += this.OnVerticalRebuild;
		}

		protected override void UnHookEvents()
		{
			base.UnHookEvents();
			// Bodies can already be empty during teardown.
			if (this.Bodies.Count > 0)
			{
				this.Bodies[0].VerticallyRebuiltEvent -= this.OnVerticalRebuild;
				this.Bodies[0].HorizontallyRebuiltEvent -= this.OnVerticalRebuild;
			}
		}
		#endregion

		#region protected override Methods

		protected override MemberSelector GetMemberSelector(IHmiObject device, Type hmiType, string sorter)
		{
			// Filters are added in this order: the instance's additional filter, then the caller's
			// selector.
			MemberSelector selector = ParentSelector.Create(null, this.CurrentFolderHandle, device, hmiType, "OperationContext_InstanceViewGrid", sorter);

			if (this.selectedInstance != null)
			{
				// The additional filter applies only for the Children or AllObjects styles and
				// only when the instance implements IAdditionalFilter.
				if (this.HasAdditionalFilter(this.selectedInstance) && this.ItRequiresAdditionalFilter)
				{
					IHmiObjectMemberSelector additionalFilter = this.GetAdditionalSelector(this.selectedInstance);
					if (additionalFilter != null)
					{
						selector.AddFilter(additionalFilter);
					}
				}
			}

			if (this.userDefinedSelector != null)
			{
				selector.AddFilter(this.userDefinedSelector);
			}

			return selector;
		}

		protected override string FolderFilter
		{
			get
			{
				// Example: a folder whose Id is 7 gives Parent.Id='7'.
				return string.Format("Parent.Id='{0}'", this.CurrentFolderHandle.Id);
			}
		}

		protected override ArrayList InitializeColumns()
		{
			ColumnDescription imageColumn = new ColumnDescription(
																			  "Icon",
																			  new InstanceViewImageCellPainter(),
																			  null,
																			  this.columnIconWidth,
																			  true);
			imageColumn.Sortable = false;

			ColumnDescription customDefinedPropertyColumn = new ColumnDescription(
                                                          CustomDefinedPropertyName,
															 this.columnNameWidth);
			customDefinedPropertyColumn.Sortable = true;

			ColumnDescription infoColumn = new ColumnDescription(
																			  "Info",
																			  this.columnInfoWidth);
			infoColumn.Sortable = true;


			ColumnDescription dataTypeColumn = new ColumnDescription(
																			  columnDataTypeName,
																			  this.columnDataTypeWidth);
			dataTypeColumn.Sortable = true;

			// Column order here is the display order: icon, name, info, data type.
			return new ArrayList { imageColumn, customDefinedPropertyColumn, infoColumn, dataTypeColumn };
		}

		protected override void OnSelectionChanged(object sender, SelectEventArgs args)
		{
			if (args.SelectedAreas != null && args.SelectedAreas.Count > 0)
			{
				// Only the first row of the first selected area drives the button.
				object selectedRowIdentifier = ((object[])args.SelectedAreas[0].RowIdentifiers)[0];
				Row selectedRow = this.Bodies[0].Rows[selectedRowIdentifier];
				if (selectedRow != null)
				{
					IHmiObject hmiObject = selectedRowIdentifier as IHmiObject;
					if (hmiObject == null)
					{
						hmiObject = HmiObjectViewData.ConvertToIHmiObject(selectedRowIdentifier, this.currentContext);
					}

					if (hmiObject != null)
					{
						EnableButton(hmiObject, selectedRow);
						PlaceButton(selectedRow);	
					}
				}
			}
			else
			{
				// An empty selection hides the button.
				EnableButton(null, null);
			}
		}

		protected override void CreateInstanceViewContextMenu()
		{

		}

		protected override IViewData GetNewViewData(IHmiObjectCollection managerCollection)
		{
			InstanceGridViewData dataContainer = base.GetNewViewData(managerCollection) as InstanceGridViewData;
			if (this.emptyItemRequired)
			{
				if (!this.IsEmptyCollection)
				{
					// An empty collection never gets an empty item, even when one is requested.
					dataContainer.HasEmptyItem(true, this.emptyItemString);
				}
			}

			return dataContainer;
		}

		protected override bool IsEmptyCollection
		{
			get
			{
				if (this.userDefinedSelector != null)
				{
					if (this.userDefinedSelector.Equals(EmptyCollectionSelector))
					{
						return true;
					}
				}

				return false;
			}
		}

		protected override void SetAllowDrag()
		{
			Bodies[0].AllowDrag = false;
			Bodies[0].AllowAutoFillout = false;
		}

		/// <summary>
		/// Check visibility of tags / screens in ObjectPickerGrid
		/// Only tags and screens managers are relevant, zones folders should be always visible
		/// </summary>
		/// <param name="hmiType"></param>
		/// <returns></returns>
		protected override bool IsVisibleHmiType(Type hmiType)
		{
			bool visibleObject = true;

			// A missing entry means the type is visible. When an entry exists, it must be a bool.
			object info = GetManagersInfoPool(hmiType);  // only tags and screens managers should have info, zones folders don't have data in info pool
			if (info != null)
			{
				visibleObject = (bool)info;
			}

			return visibleObject;
		}

		protected override void SetLimitsWhilePropertyViewIsRunning(bool state)
		{
			// While the property view is running, the drop-down holding this grid is kept from
			// closing.
			ExcludeFromClosing(state);
		}

		#endregion protected override Methods

		#region private Methods

		/// <summary>
		/// Sets the ValidationStyle transfer param
		/// </summary>
		/// <param name="validationStyle"></param>
		private void SetShouldValidate(ValidationStyle validationStyle)
		{
			switch (validationStyle)
			{
				case ValidationStyle.Parent:
				case ValidationStyle.Children:
				case ValidationStyle.AllObjects:
				{
					// AllObjects sets the style but not shouldValidate. No path resets
					// shouldValidate to false once it is true.
					if (validationStyle != ValidationStyle.AllObjects)
					{
						this.shouldValidate = true;
					}
					this.validationStyle = validationStyle;
					break;
				}
			}
		}

		private bool HasAdditionalFilter(object o)
		{
			return o is IAdditionalFilter;
		}

		private IHmiObjectMemberSelector GetAdditionalSelector(object o)
		{
			IHmiObjectMemberSelector selector = null;

			IAdditionalFilter fromIfc = o as IAdditionalFilter;

			if (fromIfc != null)
			{
				selector = fromIfc.AdditionalFilter(this.propertyName, this.SourceType);
			}

			return selector;
		}

		/// <summary>
		/// Gets the ItRequiresAdditionalFilter transfer param
		/// </summary>
		private bool ItRequiresAdditionalFilter
		{
			get
			{
				// Parent is the only accepted style that skips the additional filter.
				if ((this.validationStyle == ValidationStyle.Children) || (this.validationStyle == ValidationStyle.AllObjects))
				{
					return true;
				}

				return false;
			}
		}

		private void AddDefaultIcon()
		{
			IconDefault = UITypeControl.UITypeControl.GetArrowIcon();
		}

		/// <summary>
		/// Returns the IPropertyValid interface of the selected instance, if supported
		/// Extraction is done either from the selected instance or from the handles core object response
		/// </summary>
		/// <returns></returns>
		private IPropertyValid GetPropertyValidObject()
		{
			if (this.SelectedInstance != null)
			{
				// The base object of an IHmiObject is preferred over the instance itself.
				if (this.SelectedInstance is IHmiObject && ((IHmiObject)this.SelectedInstance).BaseHmiObject is IPropertyValid)
				{
					return ((IHmiObject)this.SelectedInstance).BaseHmiObject as IPropertyValid;
				}
				else if (this.SelectedInstance is IPropertyValid)
				{
					return this.SelectedInstance as IPropertyValid;
				}
			}
			return null;
		}

		private bool IsHierarchyChanged()
		{
			bool hasChanged = false;
			if (this.rowUnderMouse != null && this.currentSelectedRowExpanded != this.rowUnderMouse.Expanded)
			{
				SetCurrentSelectedRowExpanded(this.rowUnderMouse);
				hasChanged = true;
			}
			return hasChanged;
		}

		private void SetCurrentSelectedRowExpanded(Row row)
		{
			this.currentSelectedRowExpanded = row.Expanded;
		}

		/// <summary>
		/// Places the button at the end of the last column for the selected item
		/// </summary>
		/// <param name="row"></param>
		private void PlaceButton(Row row)
		{
			// y = header row height + row.YOffset. Example: header 25 and row 40 give 65.
			int yOffset = GetYOffset();
			if (row != null && this.floatingButton != null)
			{
				int rowY = row.YOffset;
				if (row.ContainedCells != null && row.ContainedCells.Count > 0)
				{
					Cell cell = (Cell)row.ContainedCells[row.ContainedCells.Count - 1];
					if (cell != null)
					{
						// Example: last column at XOffset 300, width 120 gives x = 425, i.e. 5
						// pixels past the column.
						int x = cell.AssociatedColumn.XOffset + cell.AssociatedColumn.Width + 5;
						this.floatingButton.Location = new Point(x, rowY + yOffset);
					}
				}
			}
		}

		private int GetYOffset()
		{
			if (ColumnHeaders.Count > 0)
			{
				return ColumnHeaders[0].RowHeight;
			}
			// Fallback header height when there are no column headers.
			return 25;
		}

		/// <summary>
		/// Enables/Disables the button depending on valid selected instance
		/// </summary>
		/// <param name="selInstanceViewObject"></param>
		private void EnableButton(IHmiObject selInstanceViewObject, Row row)
		{
			// The button starts hidden and is shown only for a real, enabled object whose dialog
			// supports a property view.
			if (this.floatingButton == null)
			{
				return;
			}
			this.floatingButton.Visible = false;
			if (selInstanceViewObject != null &&
				(!(selInstanceViewObject is InstanceViewDataEmptyObject)) && 
				!this.IsRowDisabled())
			{
				if (this.propertyDialog == null)
				{
					// The dialog is created once and reused. If creation fails, the button stays
					// hidden.
					this.propertyDialog = Activator.CreateInstance(TypeResolver.PropertyDialog) as IPropertyDialog;
				}
				if (this.propertyDialog != null)
				{
					if (!floatingButton.Visible)
					{
						floatingButton.Visible = true;
					}

					bool isEnabled = propertyDialog.ObjectSupportsPropertyViewWithModalCheck(selInstanceViewObject,
																				  UtahApplication.MainProjectContext);

					// Floating buttons visibility is set to true/false to displayout/hide the button always.
					floatingButton.Enabled = floatingButton.Visible = isEnabled;
				}
			}
		}

		/*--HELPER METHODS FOR FLOATING BUTTON(Start)-------------------------*/

		private void FloatingButton_Click(object sender, EventArgs e)
		{
			PropertiesOfItems();
		}

		/// <summary>
		/// Adds a floating button inside the instance view grid, so that the user
		/// has a chance to open the properties of the selected item.
		/// </summary>
		private void AddFloatingButton()
		{
			this.floatingButton = new FloatingButton();
			this.floatingButton.TabStop = true; // indicates custom control so true must be set explicitly
			this.floatingButton.FlatStyle = FlatStyle.Flat;
			this.floatingButton.Size = new Size(24, 14);
			// Off-screen until PlaceButton positions it for a selected row.
			this.floatingButton.Location = new Point(-10000, -10000);
			this.floatingButton.TabIndex = 5; // must be always different from 0
			SetIcon();
			this.Controls.Add(this.floatingButton);
			// Kept above the grid surface so it paints over the cells.
			this.floatingButton.BringToFront();
			this.floatingButton.Click += FloatingButton_Click;
			this.floatingButton.Name = "floatingButton";
			this.floatingButton.AccessibleName = "floatingButton";
		}

		private void SetIcon()
		{
			var resources = new ResourceManager(GetType());
			var icon = resources.GetObject("PropertiesIcon") as Icon;
			if (icon == null)
			{
				icon = UITypeControl.UITypeControl.GetDotDotDotIcon();
			}

			// Called before the null check, so it must accept a null icon.
			FrameworkBugFix.UpdateIconSize(icon);

			if (icon != null)
			{
				floatingButton.Image = icon.ToBitmap();
			}
			else
			{
				// Text fallback when neither the resource icon nor the default icon is available.
				floatingButton.Text = "...";
			}
		}

		private IViewData GetNewNodeSelectedViewData(IHmiObjectCollection managerCollection)
		{
			if (Bodies[0].GridData != null)
			{
				// The old data is disposed before the replacement is built.
				Bodies[0].GridData.Dispose();
				Bodies[0].GridData = null;
			}
			return new InstanceGridViewData(managerCollection, GetDefaultColumns(), HmiObjectHandle.Empty);
		}

		/// <summary>
		/// Helper method to decide if data should be displayed in current calling context
		/// </summary>
		/// <param name="typeRequested"></param>
		/// <returns></returns>
		private object GetManagersInfoPool(Type typeRequested)
		{
			// GetManagerInformation expects the base type (e.g. ScreenTag) 
			// InstanceView row data type is IHmiObject...
			// which is ok for type comparison in GetManagerInformation
			if (this.currentContext != null)
			{
				IHmiProject p = this.currentContext.Project as IHmiProject;
				if (p != null)
				{
					System.Collections.IDictionary managerInformation = p.ManagersInfoPool.GetManagerInformation(typeRequested);
					if (managerInformation != null)
					{
						// infoType selects the key, so this is the per-manager visibility flag.
						return managerInformation[infoType];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Set IsLimited state due to running PV state
		/// </summary>
		/// <param name="state">state of the dialog</param>
		private void ExcludeFromClosing(bool state)
		{
			if (this.Parent != null)
			{
				// The drop-down holder is the grandparent, not the direct parent.
				IDropDownHolder dropDownHolder = this.Parent.Parent as IDropDownHolder;
				if (dropDownHolder != null)
				{
					dropDownHolder.ExcludeFromClosing = state;
				}
			}
		}
		#endregion private Methods
	}
}
