/*
 * Hides catalog modules that are not allowed under a PROFINET interface module when the device in
 * scope has one. Init takes the single device in scope, finds its head module, and reads the
 * Is_ET200iSPPNIM flag from it, along with the device's type. IsVisibleTreeNode hides any entry
 * flagged Is_ModuleNotAllowedInProfinetIM when that head flag is set. Every other entry is shown.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{
   [Identification("ET200iSP.DeviceEditor.View", "Dev.ET200iSPCatalogFilter")]
   internal class ET200iSPCatalogFilter : ICatalogFilterStrategy, IDisposable, IForceLevelVisibilityStrategy
   {
      public void Dispose()
      {
         // Clears the ReapplyFilter subscribers.
         ReapplyFilter = null;
      }

      public void Init(Automation.Basics.IWorkingContext workingContext, string viewType, IConfigBase scope)
      {
         // Subscribers are notified before the head module flag is re-read.
         this.ReapplyFilter?.Invoke(this, EventArgs.Empty);

         IConfigObjectCollection ioDevices = ((IConfigObject)scope).LinkAccess.GetObjectCollection((int)HWObjectData.Elements);
         IConfigBase selectedIOD = null;
         // Only a scope with exactly one element is used. Otherwise Init returns early and the
         // flag keeps its previous value, false on a fresh instance, so nothing is hidden.
         if (ioDevices != null && ((System.Collections.ICollection)ioDevices).Count == 1)
         {
            selectedIOD = ((IBaseConfigObjectCollection)ioDevices)[0];
         }
         if (selectedIOD == null)
         {
            return;
         }

         IConfigBase ioDeviceHead = (IConfigBase)Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetHeadmodule((IConfigObject)((IConfigObject)selectedIOD).ConfigObject);
         // Without a head module, the flag is not updated.
         if (ioDeviceHead == null)
         {
            return;
         }

         m_IsET200iSP_PN = ((IConfigObject)ioDeviceHead).AttributeAccess.GetAnyAttribute<bool>("Is_ET200iSPPNIM", new AttributeAccessCode());
         m_Rack = selectedIOD.ConfigObjectType;
      }

      public bool IsLevelVisible(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
         return true;
      }
      public bool IsVisibleTreeNode(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
         if (catalogTreeEntryInfo == null)

            throw new ArgumentNullException("catalogTreeEntryInfo");
         bool isNotAllowedInProfinetIM;

         // An entry without this attribute is treated as allowed.
         catalogTreeEntryInfo.ConfigObjectType.GetTypeAttributeAsBool("Is_ModuleNotAllowedInProfinetIM", out isNotAllowedInProfinetIM);

         // Both flags must be true to hide the entry. For example, a PROFINET head with an
         // unflagged module shows that module.
         if ((m_IsET200iSP_PN == true) && (isNotAllowedInProfinetIM == true))
         {
            return false;
         }

         return true;
      }
      public event EventHandler ReapplyFilter;
      public bool IsLevelVisibilityForced(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
         return (catalogTreeEntryInfo.Visibility & FilterFlag) != 0;
      }

      /// <summary>
      /// IsLevelVisibilityForced returns true when bit 0x100 is set in an entry's Visibility flags.
      /// </summary>
      private const uint FilterFlag = 0x100;
      private bool m_IsET200iSP_PN = false;
      IConfigObjectTypeInfo m_Rack;
   }
}
