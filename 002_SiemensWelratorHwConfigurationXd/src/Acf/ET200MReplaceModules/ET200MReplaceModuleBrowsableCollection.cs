using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
/// <summary>
/// This class adds browsables for the grid row in compact view.
/// </summary>
    internal class ET200MReplaceModuleBrowsableCollection : BrowsableCollection
    {
        /// <summary>
        /// Config Object 
        /// </summary>
        private IConfigObject m_ConfigObject;

        /// <summary>
        /// Constructor to initialize Browsable collection.
        /// </summary>
        /// <param name="configObject"></param>
        public ET200MReplaceModuleBrowsableCollection(IConfigObject configObject)
            : base(BrowsableCollectionBehavior.UseEquals)
        {
            // For null, nothing is stored and no events are registered, so the collection stays
            // empty.
            if (configObject == null)
            {
                return;
            }
            // For a submodule, the parent is used, so attribute reads and the event subscription
            // target the parent.
            m_ConfigObject = DeviceItemType.Get(configObject).Submodule ? configObject.ConfigObject.HwcnBasicsFacade.GetConfigObject(configObject.ConfigObject.CoreObject.GetParent()) : configObject;
            ET200MReplaceModuleDetails();
            RegisterEvents();
        }

        /// <summary>
        /// Method that adds BPIO/FM modules to the grid  based on the rack and slot check
        /// </summary>
        private void ET200MReplaceModuleDetails()
        {
            // When replace modules is switched off, any rows already shown are removed.
            if (!IsReplaceModuleChecked)
            {
                Clear();
                return;
            }

            // Get the description columns for the row
            foreach (IBrowsable browsable in ET200MBusModulesCalculator.GetBrowsablesOfPluggedModuleDetails(m_ConfigObject.ConfigObject))
            {
                Add(browsable);
            }
        }

        /// <summary>
        /// Register Events
        /// </summary>
        private void RegisterEvents()
        {
            // Only PullPlugAlarm changes rebuild the rows; other attribute changes leave them as
            // they are.
            m_ConfigObject.AcfManager.Events.RegisterAttributeChanged("PullPlugAlarm", OnAttributeChanged);
        }

        /// <summary>
        /// This methods gets the value whether replace modules is enabled for the rack
        /// </summary>
        internal bool IsReplaceModuleChecked
        {
            get
            {
                AttributeAccessCode code = new AttributeAccessCode();
                return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PullPlugAlarm", code, false);
            }
        }

        /// <summary>
        /// Event handler to to set the actual value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            // Changes raised during undo do not rebuild the rows.
            if (e.CreatedDuringUndo)
            {
                return;
            }
            ET200MReplaceModuleDetails();
        }

        /// <summary>
        /// Method to unregister from events
        /// </summary>
        private void UnRegisterEvents()
        {
            m_ConfigObject.AcfManager.Events.UnregisterAttributeChanged("PullPlugAlarm", OnAttributeChanged);
        }

        /// <summary>
        /// Clears Browsables
        /// </summary>
        private void Clear()
        {
            // Count is captured before the loop because each RemoveAt(0) shrinks the collection.
            for (int count = base.Count, j=0; j<count ; j++)
            {
                base.RemoveAt(0);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // This must run before m_ConfigObject is cleared, because unregistering goes through
            // it.
            if (m_ConfigObject != null)
            {
                UnRegisterEvents();
            }
            m_ConfigObject = null;
            base.Dispose(disposing);
        }
    }
}
