/*
 * Handles a priority-edit action for the current object's interface submodule and registers at
 * most one property adapter per edit item through OpennessUtilities. OnEomEdit picks a path from
 * the edit mode and the FindAll custom argument. Both paths build a
 * PnIoForcedRedundancyModeEomPropertyAdapterFactory for the current object. They accept the item's
 * first adapter name only when it occurs within the first name of a list from that factory.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness.PropertyAdapters.SysRed
{
    class PnIoForcedRedundancyModeOnEomEdit
    {
        private OpennessUtilities m_OpennessUtilities;

        public PnIoForcedRedundancyModeOnEomEdit(OpennessUtilities opennessUtilities)
        {
            // A null utilities object fails at construction rather than during an edit.
            m_OpennessUtilities = opennessUtilities ?? throw new ArgumentNullException("opennessUtilities");
        }

        internal void OnEomEdit(IActionData data)
        {
            // Action data that is not a priority edit is ignored.
            IPrioEditActionData actionData = data as IPrioEditActionData;

            if (null == actionData)
            {
                return;
            }

            foreach (IActionDataPrioEditItem item in actionData.GetItems(data.CurrentObject, ActionObjectRoles.Any))
            {
                // Edit modes other than the two below are ignored, and the bool results of the add
                // methods are discarded.
                switch (actionData.EditMode)
                {
                    case "AllReadableEomAttributes":
                        AddSelectedPropertyAdapters(data.CurrentObject, item, false);
                        break;
                    case "SelectedReadableEomAttributes":
                        // Only a boxed true takes the find-all path; a missing, null or non-bool
                        // value falls back to the selected path.
                        object findAllListingFlag = data.CustomArguments["FindAll"];
                        if (findAllListingFlag != null && findAllListingFlag is bool && (bool)findAllListingFlag)
                        {
                            AddAllRequestedPropertyAdapters(data.CurrentObject, item);
                        }
                        else
                        {
                            AddSelectedPropertyAdapters(data.CurrentObject, item, true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true when nothing was added; it returns false only when OpennessUtilities
        /// rejects the adapter.
        /// </summary>
        private bool AddAllRequestedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem)
        {
            IInterfaceSubmodule ifSubmodule = new InterfaceSubmodule(currentObject.CoreObject);
            PnIoForcedRedundancyModeEomPropertyAdapterFactory adapterFactory = new PnIoForcedRedundancyModeEomPropertyAdapterFactory(currentObject, ifSubmodule);

            IList<string> propertyAdapterNamesForPriority = adapterFactory.GetAllPropertyAdapterNamesForPriority();
            IList<string> selectedPropertyAdapters = prioItem.AdapterNames;
            bool success = true;

            // Only the first selected name is tried, and it matches when it is a substring of the
            // first priority name. Example: if that first name contains the selected name, one
            // adapter is added; an empty selection adds none.
            if (selectedPropertyAdapters.Count > 0 && propertyAdapterNamesForPriority.FirstOrDefault()?.Contains(selectedPropertyAdapters[0]) == true)
            {
                IPropertyAdapter rtClassAdapter = adapterFactory.GetPropertyAdapter(selectedPropertyAdapters[0]);
                if (!m_OpennessUtilities.AddPropertyAdapterForPriority(prioItem, rtClassAdapter))
                {
                    success = false;
                }
            }

            return success;
        }

        private bool AddSelectedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem, bool isSelectedProperty)
        {
            bool success = true;
            IList<string> selectedPropertyAdapters = prioItem.AdapterNames;
            IInterfaceSubmodule ifSubmodule = new InterfaceSubmodule(currentObject.CoreObject);
            PnIoForcedRedundancyModeEomPropertyAdapterFactory adapterFactory = new PnIoForcedRedundancyModeEomPropertyAdapterFactory(currentObject, ifSubmodule);

            // In the all-attributes mode an empty selection becomes every adapter name the factory
            // knows; in the selected mode an empty selection adds nothing.
            if (selectedPropertyAdapters.Count == 0 && !isSelectedProperty)
            {
                selectedPropertyAdapters = adapterFactory.GetAllPropertyAdapterNames();
            }

            // Same first-name substring test as the priority path, but against the plain adapter
            // name list.
            if (selectedPropertyAdapters.Count > 0 && adapterFactory.GetAllPropertyAdapterNames().FirstOrDefault()?.Contains(selectedPropertyAdapters[0]) == true)
            {
                IPropertyAdapter propertyAdapter = adapterFactory.GetPropertyAdapter(selectedPropertyAdapters[0]);
                if (!m_OpennessUtilities.AddPropertyAdapterForPriority(prioItem, propertyAdapter))
                {
                    success = false;
                }
            }

            return success;
        }
    }
}
