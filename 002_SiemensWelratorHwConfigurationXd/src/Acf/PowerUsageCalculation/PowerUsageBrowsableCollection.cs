/*
 * Keeps a browsable list of the power details of plugged modules for one config object, filled
 * from PowerUsageCalculator. The constructor resolves a submodule to its parent, fills the list
 * and subscribes to HasOwnPower attribute changes. Each change outside undo clears the list and
 * refills it, and disposing unsubscribes.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
   public class PowerUsageBrowsableCollection : BrowsableCollection
   {
      #region Fields

      private readonly IConfigObject m_ConfigObject;
      #endregion

      #region Constructor
      public PowerUsageBrowsableCollection( IConfigObject configObject)
        : base(BrowsableCollectionBehavior.KeepRootItemsStatic)
      {
         // With a null object the list stays empty and no event is registered; UnRegisterEvents
         // then returns early because the field is null.
         if (configObject == null)
            return;

         // Initialize if configObject is a submodule, read it from the parent
         m_ConfigObject = DeviceItemType.Get(configObject).Submodule ?
             configObject.ConfigObject.HwcnBasicsFacade.GetConfigObject(configObject.ConfigObject.CoreObject.GetParent()) : configObject;    

         ProcessPowerUsageDetails();
         RegisterEvents();
      }

      #endregion

      #region private method
      private void ProcessPowerUsageDetails()
      {
         PowerUsageCalculator powerUsage = new PowerUsageCalculator();//Process data into browsables
         // Clearing first stops a refill from appending duplicates of the earlier entries.
         Clear();

         var powerData = powerUsage.GetBrowsablesOfPluggedModuleDetails(m_ConfigObject);
         foreach (IBrowsable item in powerData)
         {
            Add(item);
         }
      }

      private void RegisterEvents()
      {
         m_ConfigObject.AcfManager.Events.RegisterAttributeChanged("HasOwnPower",OnAttributeChanged );
      }

      private void OnAttributeChanged(object sender, ConfigObjectEventArgs e)
      {
         // Changes flagged as created during undo do not trigger a refill.
         if (!e.CreatedDuringUndo)
         {
            ProcessPowerUsageDetails();
         }
      }
      private void UnRegisterEvents()
      {
         if (m_ConfigObject == null)
            return;
         m_ConfigObject.AcfManager.Events.UnregisterAttributeChanged("HasOwnPower", OnAttributeChanged);
      }

      private void Clear()
      {
         // Count is read once because each RemoveAt(0) shrinks the list; with 3 items, three
         // removals at index 0 empty it.
         var count = Count;
         for (int i = 0; i < count; i++)
         {
            RemoveAt(0);
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
            UnRegisterEvents();

         base.Dispose(disposing);
      }
      #endregion
   }
}
