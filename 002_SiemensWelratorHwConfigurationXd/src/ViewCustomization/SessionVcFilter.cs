/*
 * Restricts the catalog for the CPU410_5H_VC device editor view when the CPU in scope is flagged
 * as a session. Init reads the IsSessionVc attribute of the first CPU found under the scope.
 * IsVisibleTreeNode then shows only entries with one of three subtypes when that flag is set:
 * S7400.PM.Standard, S7400.PM.Redundant or S7400.CPU.HSync. When the flag is not set, every entry
 * is shown.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{
    [Identification("CPU410_5H_VC.DeviceEditor.View", "Dev.SessionVcCatalogFilter")]
    internal class SessionVcFilter : ICatalogFilterStrategy, IDisposable, IForceLevelVisibilityStrategy
    {
      public void Dispose()
      {
        // Clears the ReapplyFilter subscribers.
        ReapplyFilter = null;
      }

      public void Init(IWorkingContext workingContext, string viewType, IConfigBase scope)
      {
        // Subscribers are notified before the session flag is re-read.
        this.ReapplyFilter?.Invoke(this, EventArgs.Empty);

        IConfigObjectCollection cpus = NavigationUtilities.GetCpus((IConfigObject)((IConfigObject)scope).ConfigObject);
        // A null or empty CPU collection leaves the flag unchanged, which is false on a fresh
        // instance.
        if (cpus != null && ((System.Collections.ICollection)cpus).Count > 0)
        {
         IConfigObject cpu = (IConfigObject)((IBaseConfigObjectCollection)cpus)[0];
         if (cpu != null)
         {
            isSessionVc = cpu.AttributeAccess.GetAnyAttribute<bool>("IsSessionVc", new AttributeAccessCode());
         }
        }
      }

      public bool IsLevelVisible(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
        return true;
      }

      public bool IsVisibleTreeNode(ICatalogTreeEntryInfo catalogTreeEntryInfo)
      {
        if (catalogTreeEntryInfo == null)
            throw new ArgumentNullException("catalogTreeEntryInfo");

        string subtype = string.Empty;
        // If the entry has no Subtype attribute, it fails every comparison below and is hidden
        // while the session flag is set.
        catalogTreeEntryInfo.ConfigObjectType.GetTypeAttributeAsString("Subtype", out subtype);

        // For example, with the flag set, an entry with subtype "S7400.PM.Redundant" is shown, and
        // any other subtype is hidden.
        if (isSessionVc && (subtype != "S7400.PM.Standard" && subtype != "S7400.PM.Redundant" && subtype != "S7400.CPU.HSync"))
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
      /// With a zero mask, the AND in IsLevelVisibilityForced is always 0, so it always returns
      /// false.
      /// </summary>
      private const uint FilterFlag = 0x00;
      private bool isSessionVc = false;
    }
}
