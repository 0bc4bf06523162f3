/*
 * Hooks EOM attribute reads into the edit-action pipeline and fills each priority item with
 * property adapters from a table of factories keyed by name. Register attaches EditInitEom to both
 * EOM edit modes. When such an action starts, EditInitEom registers OnEomEdit as step 5000, which
 * walks the priority items of the current object and hands each one to
 * AddSelectedPropertyAdapters. That method resolves each wanted name to a factory, asks it for the
 * adapter and adds the adapter through OpennessUtilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics.GenericLog;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
    /// <summary>
    /// Implements the extensible EOM (extensible object model) functionality of the IE properties.
    /// </summary>
    class DynamicEomPropertyInfra
    {
        #region private fields

        /// <summary>
        /// Maps an adapter name to a function that builds a factory for a given priority item. In
        /// the "AllReadableEomAttributes" mode the keys also serve as the complete name list.
        /// </summary>
        private readonly IDictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>> m_PropertyAdapterFactories;
        private OpennessUtilities opennessUtilitiesMember;
        /// <summary>
        /// Both modes are registered together and matched again by string in OnEomEdit, so a new
        /// mode must be added in both places.
        /// </summary>
        private static readonly string[] s_EomEditModes = {"AllReadableEomAttributes", "SelectedReadableEomAttributes"};
        /// <summary>
        /// Created on first use and then reused for the lifetime of this instance.
        /// </summary>
        private OpennessUtilities OpennessUtilities => opennessUtilitiesMember ?? (opennessUtilitiesMember = new OpennessUtilities());
        #endregion

        internal DynamicEomPropertyInfra(IDictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>> propertyAdapterFactories)
        {
            m_PropertyAdapterFactories = propertyAdapterFactories ??
                                         throw new ArgumentNullException(nameof(propertyAdapterFactories));
        }

        /// <summary>
        /// Registers EOM edit and initialization methods for the class implementing the interface.
        /// </summary>
        public void Register(IBaseActions baseActions)
        {
            if (baseActions == null)
                throw new ArgumentNullException(nameof(baseActions));
            baseActions.RegisterForEditAction(s_EomEditModes, EditInitEom);
        }

        /// <summary>
        /// Unregisters EOM edit and initialization methods for the class implementing the interface.
        /// </summary>
        public void Unregister(IBaseActions baseActions)
        {
            // Detaches the same modes and handler that Register attached, so it only takes effect
            // on the IBaseActions instance that was registered.
            baseActions.UnregisterForEditAction(s_EomEditModes, EditInitEom);
        }
        /// <summary>
        /// Runs when the action is initialized and defers the real work to step 5000 of that
        /// action.
        /// </summary>
        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            e.ActionManager.RegisterForStep(5000, OnEomEdit);
        }

        private void OnEomEdit(int stepno, IActionData data)
        {
            // Actions whose data is not prioritized edit data are ignored.
            if (data is not IPrioEditActionData prioEditData)
                return;

            foreach (var prioItem in prioEditData.GetItems(data.CurrentObject, ActionObjectRoles.PriorityItem).Cast<IActionDataPrioEditItem>())
            {
                // Any other edit mode adds nothing.
                switch (prioEditData.EditMode)
                {
                    case "AllReadableEomAttributes":
                        AddSelectedPropertyAdapters(prioItem, false);
                        break;
                    case "SelectedReadableEomAttributes":
                        AddSelectedPropertyAdapters(prioItem);
                        break;
                }
            }
        }

        /// <summary>
        /// With selectedEomPropertiesOnly true, only the names the item requests are used; with
        /// false, an empty request means every registered name. For example, in the "All" mode an
        /// item asking for no names gets one adapter per key, while an item asking for two names
        /// still gets only those two.
        /// </summary>
        private void AddSelectedPropertyAdapters(IActionDataPrioEditItem prioItem, bool selectedEomPropertiesOnly = true)
        {
            var adapterNames = prioItem.AdapterNames;

            if(adapterNames.Count == 0 && !selectedEomPropertiesOnly)
                adapterNames = m_PropertyAdapterFactories.Keys.ToList();

            foreach (var adapterName in adapterNames)
            {
                // A requested name without a registered factory is skipped silently, as is a
                // factory that returns null for the name.
                if (!m_PropertyAdapterFactories.TryGetValue(adapterName, out var eomPropertyAdapterFactory))
                    continue;
                // A new factory is built for every name and every item.
                var propertyAdapter = eomPropertyAdapterFactory(prioItem).GetPropertyAdapter(adapterName);

                if (propertyAdapter == null)
                    continue;

                // An adapter without IPriorityProvider aborts the whole step with
                // InvalidOperationException instead of being skipped.
                if (!(propertyAdapter is IPriorityProvider))
                    throw new InvalidOperationException("The property adapter has to provide the IPriorityProvider service!");

                OpennessUtilities.AddPropertyAdapterForPriority(prioItem, propertyAdapter);
            }
        }
    }
}
