using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment.Relation;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
    /// <summary>
    /// Class responsible for handling of selection checkboxes that hosted in a head module grid data item.
    /// </summary>
    internal class HeadModuleGridDataItemCheckBoxHandler : IHeadModuleGridDataItemCheckBoxHandler, IDisposable
    {
        /// <summary>
        /// Gets the associated grid data item for a head module, that the object is responsible for.
        /// </summary>
        public AssignFAddressGridDataItem HeadGridDataItem { get; private set; }

        /// <param name="noDilHeadModule">The noDil head module object, for it the class is responsible for.</param>
        public HeadModuleGridDataItemCheckBoxHandler(IFailsafeNoDilHeadModule noDilHeadModule)
        {
            m_NoDilHeadModule = noDilHeadModule ?? throw new ArgumentNullException(nameof(noDilHeadModule));
            m_GridDataItemRelation = new GenericRelation<IAssignFAddressGridDataItem>();
            // The head item and its children are built at once, so HeadGridDataItem is never null
            // after construction.
            CreateGridDataItem();
        }

        /// <summary>
        /// Sets the state of the assign checkbox of the head module.
        /// </summary>
        /// <param name="identifyBySerialNumber">IsIdentedBySerialNumber flag</param>
        public void SetStateOfAssignCheckboxForHeadmodule(bool identifyBySerialNumber)
        {
            // The total counts only assignable failsafe modules, while the checked count counts
            // all children, so a checked non-assignable child can raise the checked count.
            int fModulesBehindHead = m_NoDilHeadModule.AssignableFailsafeModulesOfCallerTypeBehindHeadModule.Count;
            int checkedModulesBehindHead = HeadGridDataItem.Children.Count(t => t.AssignCheckboxState == CheckState.Checked);

            // No checked children or no assignable modules leaves the head unchecked, which also
            // avoids showing a checked state for an empty head.
            if (checkedModulesBehindHead == 0 || fModulesBehindHead == 0)
            {
                HeadGridDataItem.AssignCheckboxState = CheckState.Unchecked;
            }
            else if (checkedModulesBehindHead < fModulesBehindHead)
            {
                HeadGridDataItem.AssignCheckboxState = CheckState.Indeterminate;
            }
            else if (checkedModulesBehindHead == fModulesBehindHead)
            {
                HeadGridDataItem.AssignCheckboxState = CheckState.Checked;
            }
            else
            {
                // More checked children than assignable modules means the grid state is
                // inconsistent, so it throws instead of guessing a checkbox state.
                throw new InvalidOperationException("Grid breaks logic: more modules selected than exist");
            }

            // Heads that forbid selecting several modules always disable their checkbox; otherwise
            // it is only enabled for flashing with at least one module, and the enabled state is
            // left unchanged in all other cases.
            if (!m_NoDilHeadModule.MultiModuleSelectionAllowed())
            {
                HeadGridDataItem.AssignCheckboxEnabled = false;
            }
            else
            {
                if (!identifyBySerialNumber && fModulesBehindHead>0)
                {
                    HeadGridDataItem.AssignCheckboxEnabled = true;
                }
            }
        }

        /// <summary>
        /// Sets the assign checkbox of the noDil module.
        /// </summary>
        /// <param name="noDilFailsafeModule">the noDil failsafe module for which the assign checkbox will be set</param>
        public void SetAssignCheckboxForNoDilFailsafeModule(IConfigBase noDilFailsafeModule)
        {
            // The module is looked up by config object equality, then its row by core object ID;
            // Single throws if no child or more than one child has that ID.
            if (m_NoDilHeadModule.AssignableFailsafeModulesOfCallerTypeBehindHeadModule.Any(familyModule =>
                familyModule.DeviceConfigObject.Equals(noDilFailsafeModule)))
            {
                HeadGridDataItem.Children
                    .Single(t => t.FailsafeNoDilDevice.DeviceConfigObject.CoreObject.Id == noDilFailsafeModule.CoreObject.Id)
                    .AssignCheckboxState = CheckState.Checked;
            }
        }

        /// <summary>
        /// This method sets the new checkbox state depending on the grid data item's children.
        /// </summary>
        /// <param name="confirmCheckboxCheckedElements">A value indicating which grid data item's children are checked.</param>
        public void SetConfirmCheckboxForHeadmodule(AssignFAddressGridData.ItemsSelection confirmCheckboxCheckedElements)
        {
            if (AssignFAddressGridData.ItemsSelection.None == confirmCheckboxCheckedElements)
            {
                HeadGridDataItem.ConfirmCheckboxState = CheckState.Unchecked;
            }
            else if (AssignFAddressGridData.ItemsSelection.Some == confirmCheckboxCheckedElements)
            {
                HeadGridDataItem.ConfirmCheckboxState = CheckState.Indeterminate;
            }
            else if (AssignFAddressGridData.ItemsSelection.All == confirmCheckboxCheckedElements)
            {
                HeadGridDataItem.ConfirmCheckboxState = CheckState.Checked;
            }

            // The head confirm box is enabled when at least one child confirm box is both visible
            // and enabled, despite the method name.
            HeadGridDataItem.ConfirmCheckboxEnabled = AllConfirmCheckboxesEnabled(HeadGridDataItem.Children);
        }

        /// <summary>
        /// This method enables all assign checkboxes if all of the below condition are fulfille at time of this call:
        /// - none of the child checkboxes is set
        /// - child supports grid address assignment
        /// This method disables all other child supporting grid address assignment checkboxes.
        /// </summary>
        public void UpdateAssignCheckboxesForSingleSelectionModules()
        {
            // This is for heads that allow only one selection: a checked assignment-capable child
            // disables every other capable child.
            bool oneOfTheCheckboxesIsChecked = HeadGridDataItem.Children.Any(t => t.AssignCheckboxState == CheckState.Checked);
            IAssignFAddressGridDataItem checkedGridDataItem = HeadGridDataItem.Children
                .FirstOrDefault(t => t.FailsafeNoDilDevice is IFailsafeNoDilModule iFailsafeModule
                                && iFailsafeModule.IsAssignmentCapableModule && t.AssignCheckboxState == CheckState.Checked);

            foreach (IAssignFAddressGridDataItem gridDataItem in HeadGridDataItem.Children
                .Where(t => t.FailsafeNoDilDevice is IFailsafeNoDilModule iFailsafeModule
                            && iFailsafeModule.IsAssignmentCapableModule))
            {
                if (checkedGridDataItem != null && checkedGridDataItem != gridDataItem)
                {
                    gridDataItem.AssignCheckboxEnabled = false;
                }
                else if (oneOfTheCheckboxesIsChecked && checkedGridDataItem == gridDataItem)
                {
                    gridDataItem.AssignCheckboxEnabled = true;
                }
                else
                {
                    // With nothing checked, hidden checkboxes stay disabled so they cannot be
                    // selected.
                    if (gridDataItem.AssignCheckboxVisible)
                    {
                        gridDataItem.AssignCheckboxEnabled = true;
                    }
                }
            } 
        }

        /// <summary>
        /// Checks if all confirm checkboxes in the head module is checked, is some of the confirm box is checked but not all of them
        /// or no one of them (includes disabled) has been checked.
        /// </summary>
        /// <param name="confirmItemsSelection">Result of the check the grid data items confirm checkboxes states.</param>
        public void CheckIfAllConfirmCheckBoxesAreChecked(out AssignFAddressGridData.ItemsSelection confirmItemsSelection)
        {
            bool someCheckboxesAreChecked = false;
            bool someCheckboxesAreNotChecked = false;

            foreach (IAssignFAddressGridDataItem module in HeadGridDataItem.Children)
            {
                // Checked children always count, even when disabled; unchecked children count only
                // when visible and enabled.
                if (CheckState.Checked == module.ConfirmCheckboxState)
                {
                    someCheckboxesAreChecked = true;
                }
                else if (module.ConfirmCheckboxEnabled && module.ConfirmCheckboxVisible)
                {
                    someCheckboxesAreNotChecked = true;
                }
            }

            if (someCheckboxesAreChecked && someCheckboxesAreNotChecked)
            {
                confirmItemsSelection = AssignFAddressGridData.ItemsSelection.Some;
                return;
            }

            // Checked boxes with no selectable unchecked box count as all, even if some boxes are
            // hidden or disabled.
            if (someCheckboxesAreChecked)
            {
                confirmItemsSelection = AssignFAddressGridData.ItemsSelection.All;
                return;
            }

            confirmItemsSelection = AssignFAddressGridData.ItemsSelection.None;
        }

        /// <summary>
        /// Checks if any confirm checkbox of the provided items is enabled.
        /// </summary>
        /// <param name="addressGridDataItems">Grid data items whose confirm checkboxes are checked.</param>
        /// <returns>True if at least one confirm checkbox of the provided data items is visible and enabled.</returns>
        private bool AllConfirmCheckboxesEnabled(System.Collections.Generic.IEnumerable<IAssignFAddressGridDataItem> addressGridDataItems)
        {
            foreach (IAssignFAddressGridDataItem addressGridDataItem in addressGridDataItems)
            {
                if (addressGridDataItem.ConfirmCheckboxEnabled && addressGridDataItem.ConfirmCheckboxVisible)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the head grid data item.
        /// </summary>
        private void CreateGridDataItem()
        {
            var gridDataItemItem = new AssignFAddressItem(m_NoDilHeadModule);
            HeadGridDataItem = new AssignFAddressGridDataItem((IAssignFAddressItem)gridDataItemItem,
                m_GridDataItemRelation);

            UpdateGridDataItem();
        }

        /// <summary>
        /// Updates the grid data item in cae of the module change behind the head module.
        /// </summary>
        private void UpdateGridDataItem()
        {
            // Every module behind the head gets a row, but the checkboxes only become visible when
            // one of them is assignable.
            foreach (IFailsafeNoDilModule module in m_NoDilHeadModule.ModulesOfCallerTypeBehindHeadModule)
            {
                AddModuleToHead(module);
            }

            if (m_NoDilHeadModule.AssignableFailsafeModulesOfCallerTypeBehindHeadModule.Any())
            {
                HeadGridDataItem.AssignCheckboxVisible = true;
                HeadGridDataItem.AssignCheckboxEnabled = true;
                HeadGridDataItem.ConfirmCheckboxVisible = true;
                // The head confirm box starts disabled; SetConfirmCheckboxForHeadmodule enables it
                // once a child confirm box is selectable.
                HeadGridDataItem.ConfirmCheckboxEnabled = false;
            }
        }

        /// <summary>
        /// Adds the noDil module to the head module grid data item and sets the checkboxes to default values.
        /// </summary>
        /// <param name="noDilModule">The module to be added</param>
        private void AddModuleToHead(IFailsafeNoDilModule noDilModule)
        {
            var addressGridDataItem = new AssignFAddressGridDataItem(new AssignFAddressItem(noDilModule),
                HeadGridDataItem, m_GridDataItemRelation);

            HeadGridDataItem.Children.Add(addressGridDataItem);
            // Children start unchecked, so the head state computed from them starts unchecked too.
            addressGridDataItem.AssignCheckboxState = CheckState.Unchecked;
            addressGridDataItem.ConfirmCheckboxState = CheckState.Unchecked;
        }

        /// <summary>
        /// Releases the relation.
        /// </summary>
        public void Dispose()
        {
            // The relation is shared by the head item and all its children, so disposing it
            // releases them together.
            m_GridDataItemRelation?.Dispose();
        }

        private readonly IFailsafeNoDilHeadModule m_NoDilHeadModule;
        private readonly IGenericRelation<IAssignFAddressGridDataItem> m_GridDataItemRelation;
    }
}
