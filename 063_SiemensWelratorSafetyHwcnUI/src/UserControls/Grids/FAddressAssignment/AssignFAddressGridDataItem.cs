/*
 * Wraps an assignment item as one grid row and forwards most display values to it. The row also
 * keeps its own state for two checkboxes, Assign and Confirm. Parent and child links live in a
 * relation object shared between rows, so the toggle methods can pass checkbox changes from a
 * top-level row down to its children. Every checkbox setter is gated by the item's
 * CheckboxesSetAllowed flag. UpdateAssignCell and UpdateConfirmCell copy the visible and enabled
 * flags into the grid cell's painter and cell data, so they must be called again after a state
 * change for the grid to show it.
 */
namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
    using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common;
    using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment.Relation;
    using UsedImplicitlyAttribute = global::Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitlyAttribute;

    /// <summary>
    /// Row type for the grid, with a hierarchy level of 1 for rows built without a parent and 2 for
    /// rows built with one.
    /// </summary>
    internal class AssignFAddressGridDataItem : BaseGridDataItem<IAssignFAddressItem>, IAssignFAddressGridDataItem
    {
        private CheckState m_ConfirmCheckboxCheckState;

        private bool m_ConfirmCheckboxEnabled;

        private bool m_ConfirmCheckboxVisible;

        private CheckState m_AssignCheckboxCheckstate;

        private bool m_AssignCheckboxEnabled;

        private bool m_AssignCheckboxVisible;

        /// <summary>
        /// Holds the parent/child links outside the row, so Parent and Children are looked up again
        /// on every access instead of being cached.
        /// </summary>
        private readonly IGenericRelation<IAssignFAddressGridDataItem> m_GridDataItemRelation;

        #region IGridDataItem Members

        public IAssignFAddressGridDataItem Parent => m_GridDataItemRelation.GetParentOf(this);

        public IList<IAssignFAddressGridDataItem> Children => m_GridDataItemRelation.GetChildrenOf(this);

        public int HierarchyLevel { get; }

        public bool IsCollapsed { get; set; }

        public CheckState ConfirmCheckboxState
        {
            get => m_ConfirmCheckboxCheckState;
            // If the item forbids checkbox changes, every assignment stores Unchecked; for
            // example, setting Checked leaves the state at Unchecked.
            set => m_ConfirmCheckboxCheckState = CheckboxesSetAllowed ? value : CheckState.Unchecked;
        }

        public bool ConfirmCheckboxEnabled
        {
            get => m_ConfirmCheckboxEnabled;
            // If the item forbids checkbox changes, the flag is forced to false whatever value is
            // assigned; the other enabled and visible setters follow the same rule.
            set => m_ConfirmCheckboxEnabled = CheckboxesSetAllowed && value;
        }

        public bool ConfirmCheckboxVisible
        {
            get => m_ConfirmCheckboxVisible;
            set => m_ConfirmCheckboxVisible = CheckboxesSetAllowed && value;
        }

        public CheckState AssignCheckboxState
        {
            get => m_AssignCheckboxCheckstate;
            set => m_AssignCheckboxCheckstate = CheckboxesSetAllowed ? value : CheckState.Unchecked;
        }

        public bool AssignCheckboxEnabled
        {
            get => m_AssignCheckboxEnabled;
            set => m_AssignCheckboxEnabled = CheckboxesSetAllowed && value;
        }

        public bool AssignCheckboxVisible
        {
            get => m_AssignCheckboxVisible;
            set => m_AssignCheckboxVisible = CheckboxesSetAllowed && value;
        }

        /// <summary>
        /// The online state and identification properties write through to the underlying item, so
        /// the row keeps no copy of these values.
        /// </summary>
        public string ModuleOnlineStateIcon
        {
            get => m_DataItem.ModuleOnlineStateIcon;
            set => m_DataItem.ModuleOnlineStateIcon = value;
        }

        public string ModuleOnlineStateText
        {
            get => m_DataItem.ModuleOnlineStateText;
            set => m_DataItem.ModuleOnlineStateText = value;
        }

        public string ModuleOnlineStateTooltip
        {
            get => m_DataItem.ModuleOnlineStateTooltip;
            set => m_DataItem.ModuleOnlineStateTooltip = value;
        }

        public string ModuleIdentificationText
        {
            get => m_DataItem.ModuleIdentificationText;
            set => m_DataItem.ModuleIdentificationText = value;
        }

        public string ModuleIdentificationTooltip
        {
            get => m_DataItem.ModuleIdentificationTooltip;
            set => m_DataItem.ModuleIdentificationTooltip = value;
        }

        public IFailsafeNoDilDevice FailsafeNoDilDevice => m_DataItem.FailsafeNoDilDevice;

        [UsedImplicitly]
        public string Name => m_DataItem.DeviceName;

        [UsedImplicitly]
        public string Rack => m_DataItem.RackName;

        [UsedImplicitly]
        public string Slot => m_DataItem.Slot;

        [UsedImplicitly]
        public string Type => m_DataItem.Type;

        [UsedImplicitly]
        public string OrderNumber => m_DataItem.OrderNumber;

        [UsedImplicitly]
        public string FBaseId => m_DataItem.FBaseId;

        [UsedImplicitly]
        public string FSourceAddress => m_DataItem.FSourceAddress;

        [UsedImplicitly]
        public string FDestinationAddress => m_DataItem.FDestinationAddress;

        /// <summary>
        /// Icon and Message are stored on the row itself, unlike the item-backed properties around
        /// them.
        /// </summary>
        [UsedImplicitly]
        public Automation.CommonServices.MessageClass Icon { get; set; }

        [UsedImplicitly]
        public string Message { get; set; }

        [UsedImplicitly]
        public string FailsafeIcon => m_DataItem.FailsafeIcon;

        /// <summary>
        /// The gate is read at each setter call, so a later change to it does not alter values
        /// already stored.
        /// </summary>
        public bool CheckboxesSetAllowed => m_DataItem.CheckboxesSetAllowed;

        #endregion IGridDataItem Members

        /// <summary>
        /// Registers the row with no parent in the relation, gives it level 1 and sets the default
        /// checkbox state.
        /// </summary>
        public AssignFAddressGridDataItem(IAssignFAddressItem dataItem, IGenericRelation<IAssignFAddressGridDataItem> gridDataItemRelation)
            : base(dataItem)
        {
            m_GridDataItemRelation = gridDataItemRelation;
            m_GridDataItemRelation.SetParentOf(this, null);
            HierarchyLevel = 1;
            InitCheckboxes();
        }

        /// <summary>
        /// Registers the row under the given parent at level 2, then derives its checkbox state
        /// from the device.
        /// </summary>
        public AssignFAddressGridDataItem(
            IAssignFAddressItem dataItem, IAssignFAddressGridDataItem parent, IGenericRelation<IAssignFAddressGridDataItem> gridDataItemRelation)
            : base(dataItem)
        {
            m_GridDataItemRelation = gridDataItemRelation;
            m_GridDataItemRelation.SetParentOf(this, parent);
            HierarchyLevel = 2;
            InitCheckboxes();

            // For a module device, the enabled flag follows the module's assignment capability;
            // for any other device it keeps the false value set by InitCheckboxes.
            AssignCheckboxEnabled = (FailsafeNoDilDevice as IFailsafeNoDilModule)?.IsAssignmentCapableModule ?? AssignCheckboxEnabled;

            SetCheckBoxesVisibleState();
        }

        public void InitializeConfirmCheckboxForModule()
        {
            ConfirmCheckboxEnabled = false;
            ConfirmCheckboxState = CheckState.Unchecked;
        }

        /// <summary>
        /// Writes the fields directly and skips the CheckboxesSetAllowed gate, so both checkboxes
        /// start visible, disabled and unchecked even when the gate forbids changes.
        /// </summary>
        private void InitCheckboxes()
        {
            m_AssignCheckboxCheckstate = CheckState.Unchecked;
            m_AssignCheckboxEnabled = false;
            m_AssignCheckboxVisible = true;

            m_ConfirmCheckboxCheckState = CheckState.Unchecked;
            m_ConfirmCheckboxEnabled = false;
            m_ConfirmCheckboxVisible = true;
        }

        private void SetCheckBoxesVisibleState()
        {
            // Only module devices are affected: a module that cannot take an assignment gets both
            // checkboxes hidden, and Confirm is always reset to disabled and unchecked.
            if (FailsafeNoDilDevice is IFailsafeNoDilModule module)
            {
                AssignCheckboxVisible = module.IsAssignmentCapableModule;
                ConfirmCheckboxVisible = module.IsAssignmentCapableModule;
                ConfirmCheckboxEnabled = false;
                ConfirmCheckboxState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// After a PLC change, Assign becomes Checked for a capable module when identification is
        /// by serial number, keeps its state for a capable module otherwise, and becomes Unchecked
        /// for a module that is not capable.
        /// </summary>
        public void UpdateItemAfterPlcChange(bool identifyBySerialNumber)
        {
            if (FailsafeNoDilDevice is IFailsafeNoDilModule module)
            {
                AssignCheckboxEnabled = module.IsAssignmentCapableModule;

                AssignCheckboxState = module.IsAssignmentCapableModule && identifyBySerialNumber
                    ? CheckState.Checked
                    : module.IsAssignmentCapableModule ? AssignCheckboxState : CheckState.Unchecked;

                SetCheckBoxesVisibleState();
            }

            // This check runs after the module branch, so for a device that is also a head module,
            // MultiModuleSelectionAllowed decides the final Assign enabled flag.
            if (FailsafeNoDilDevice is IFailsafeNoDilHeadModule headModule)
            {
                AssignCheckboxEnabled = headModule.MultiModuleSelectionAllowed();
            }
        }

        public void SetModuleIdentificationText(bool identificationBySerialNumber)
        {
            // With serial-number identification, only a head module gets its serial number, and
            // any other device gets null through the conditional cast; without it, the text is
            // cleared to empty.
            ModuleIdentificationText =
                identificationBySerialNumber ? (FailsafeNoDilDevice as IFailsafeNoDilHeadModule)?.ModuleSerialNumber : string.Empty;
        }

        /// <summary>
        /// A Checked or Indeterminate Assign clears this row and all its children; an Unchecked one
        /// checks this row and the children that can take it.
        /// </summary>
        public void ToggleAssignCheckbox()
        {
            if (CheckState.Checked == AssignCheckboxState || CheckState.Indeterminate == AssignCheckboxState)
            {
                // The value is saved here because the following lines disable Confirm, and the
                // cancellation below depends on whether Confirm was enabled before that.
                bool wasConfirmEnabled = ConfirmCheckboxEnabled;
                AssignCheckboxState = CheckState.Unchecked;
                ConfirmCheckboxState = CheckState.Unchecked;
                ConfirmCheckboxEnabled = false;
                ModuleIdentificationText = string.Empty;
                if (wasConfirmEnabled && FailsafeNoDilDevice is IFailsafeNoDilModule module)
                {
                    module.CancelFAddressAssignment();
                }

                foreach (var child in Children)
                {
                    // A pending assignment is cancelled only where Confirm was enabled, checked
                    // before that child's Confirm is disabled.
                    if (child.ConfirmCheckboxEnabled)
                    {
                        ((IFailsafeNoDilModule)child.FailsafeNoDilDevice).CancelFAddressAssignment();
                    }

                    child.AssignCheckboxState = CheckState.Unchecked;
                    child.ConfirmCheckboxState = CheckState.Unchecked;
                    child.ConfirmCheckboxEnabled = false;
                    child.ModuleIdentificationText = string.Empty;
                }
            }
            else
            {
                AssignCheckboxState = CheckState.Checked;
                foreach (var child in Children)
                {
                    // Children whose Assign checkbox is hidden or disabled are left unchanged when
                    // the parent is checked.
                    if (child.AssignCheckboxEnabled && child.AssignCheckboxVisible)
                    {
                        child.AssignCheckboxState = CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Indeterminate is treated like Checked, so toggling from either state yields Unchecked
        /// for this row and for the children that qualify.
        /// </summary>
        public void ToggleConfirmCheckbox()
        {
            if (CheckState.Checked == ConfirmCheckboxState || CheckState.Indeterminate == ConfirmCheckboxState)
            {
                SetConfirmCheckbox(CheckState.Unchecked);
            }
            else
            {
                SetConfirmCheckbox(CheckState.Checked);
            }
        }

        /// <summary>
        /// Goes through the gated setters, so the result is all unchecked, hidden and disabled
        /// whatever the gate allows.
        /// </summary>
        public void DisableAndUncheckCheckboxesAndRemoveFromView()
        {
            ConfirmCheckboxState = CheckState.Unchecked;
            ConfirmCheckboxVisible = false;
            ConfirmCheckboxEnabled = false;

            AssignCheckboxState = CheckState.Unchecked;
            AssignCheckboxVisible = false;
            AssignCheckboxEnabled = false;
        }

        public void UpdateAssignCell(Cell cell)
        {
            UpdateCellAndCheckBox(cell, AssignCheckboxVisible, AssignCheckboxEnabled);
        }

        public void UpdateConfirmCell(Cell cell)
        {
            UpdateCellAndCheckBox(cell, ConfirmCheckboxVisible, ConfirmCheckboxEnabled);
        }

        /// <summary>
        /// Does nothing if the cell, its painter or its cell data is null; otherwise the enabled
        /// flag sets editability and the visible flag decides whether the checkbox area is drawn.
        /// </summary>
        private void UpdateCellAndCheckBox(Cell cell, bool isVisible, bool isEnable)
        {
            if (cell == null)
            {
                return;
            }

            var cellPainter = (CheckBoxCellPainter)cell.Painter;
            CellDescription cd = cell.CellData;
            if (cellPainter != null && cd != null)
            {
                EnableCheckBox(isEnable, cellPainter, cd);
                cellPainter.ShowCenterArea = isVisible;
            }
        }

        /// <summary>
        /// The painter and the cell data must both change: the painter sets how the cell is drawn
        /// and edited, and the cell restriction marks it editable or read-only.
        /// </summary>
        private void EnableCheckBox(bool isEnabled, CheckBoxCellPainter cellPainter, CellDescription cellData)
        {
            if (isEnabled)
            {
                cellPainter.Editable = Editable.Editable;
                cellData.CellRestriction = CellRestrictions.Editable;
            }
            else
            {
                cellPainter.Editable = Editable.NotEditable;
                cellData.CellRestriction = CellRestrictions.ReadOnly;
            }
        }

        /// <summary>
        /// Only non-null children whose Assign is Checked and whose Confirm is enabled and visible
        /// get the same Confirm state as this row.
        /// </summary>
        private void SetConfirmCheckbox(CheckState valueToSet)
        {
            ConfirmCheckboxState = valueToSet;

            foreach (var child in Children)
            {
                if (child != null && CheckState.Checked == child.AssignCheckboxState && child.ConfirmCheckboxEnabled && child.ConfirmCheckboxVisible)
                {
                    child.ConfirmCheckboxState = valueToSet;
                }
            }
        }
    }
}
