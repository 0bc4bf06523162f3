/*
 * Filters the device editor catalog so a compact CPU and the two hard-coded compact-CPU order
 * numbers go together. Init reads the IsCompactCpu attribute of the first CPU found under the
 * scope and stores it. IsVisibleTreeNode then compares each entry's order number with the two
 * listed ones. When the CPU is compact, only those two entries are shown. Otherwise those two are
 * hidden and everything else is shown.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{
    [Identification("CompactCpu.DeviceEditor.View", "Dev.CompactCpu")]
    internal class CompactCpuFilter : ICatalogFilterStrategy, IDisposable, IForceLevelVisibilityStrategy
    {
        public void Dispose()
        {
            // Clears the ReapplyFilter subscribers.
            ReapplyFilter = null;
        }

        public void Init(Automation.Basics.IWorkingContext workingContext, string viewType, IConfigBase scope)
        {
            // Subscribers are notified before the CPU flag is re-read.
            this.ReapplyFilter?.Invoke(this, EventArgs.Empty);
            IConfigObjectCollection cpu = Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetCpus((IConfigObject)((IConfigObject)scope).ConfigObject);
            if (((IBaseConfigObjectCollection)cpu)[0] != null)
            {
            // If the first CPU entry is null, the flag keeps its previous value, which is false on
            // a fresh instance.
            m_IsCompact_Cpu = ((IConfigObject)((IBaseConfigObjectCollection)cpu)[0]).AttributeAccess.GetAnyAttribute<bool>("IsCompactCpu", new AttributeAccessCode());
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

            string orderNoOfModule = string.Empty;
            // The order number is read from the entry itself, not from its ConfigObjectType. If
            // the attribute is absent, the comparison below treats the entry as not compact.
            catalogTreeEntryInfo.GetTypeAttributeAsString("OrderNumber", out orderNoOfModule);

            bool isCompactCpu = orderNoOfModule == "6DL4160-1PC00-0XX0" || orderNoOfModule == "6DL4158-3FH04-3XX0";

            // For example, with a non-compact CPU an entry with order number "6DL4160-1PC00-0XX0"
            // returns false and any other entry returns true.
            if (m_IsCompact_Cpu == false)
            {
            return !isCompactCpu;
            }
            return isCompactCpu;
        }

        public event EventHandler ReapplyFilter;

        public bool IsLevelVisibilityForced(ICatalogTreeEntryInfo catalogTreeEntryInfo)
        {
            return (catalogTreeEntryInfo.Visibility & FilterFlag) != 0;
        }

        /// <summary>
        /// With a zero mask, Visibility &amp; FilterFlag is always 0, so IsLevelVisibilityForced
        /// always returns false.
        /// </summary>
        private const uint FilterFlag = 0x00;
        private bool m_IsCompact_Cpu = false;
    }
}
