using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// Calculates the power balance of the rack of a module: each plugged module in slot order
    /// with the power it feeds into the backplane bus (a power supply, or a module with its own
    /// power) minus the power it takes from it, and a summary row with the balance of the rack.
    /// A power segment starts at every feeding module; all rows of a segment whose balance is
    /// negative are out of range.
    /// </summary>
    internal class PowerUsageCalculator
    {
        /// <summary>
        /// The rows of the rack of <paramref name="configObject"/>: one per plugged module, then
        /// the summary row.
        /// </summary>
        internal PowerUsageItem[] GetAllPluggedModulesDetails(IConfigBase configObject)
        {
            List<PowerUsageItem> items = new List<PowerUsageItem>();
            IConfigObject rack = DeviceItemType.Get(configObject.ConfigObject).Rack ? configObject.ConfigObject : NavigationUtilities.GetRack(configObject);
            if (rack == null)
            {
                return items.ToArray();
            }

            double total = 0;
            double segment = 0;
            List<PowerUsageItem> segmentItems = new List<PowerUsageItem>();
            foreach (IConfigObject module in NavigationUtilities.GetModulesOfRack(rack, true))
            {
                AttributeAccessCode code = new AttributeAccessCode();
                bool feeds = DeviceItemType.Get(module).PS || module.AttributeAccess.GetAnyAttribute<bool>(PowerUsageConstants.HasOwnPower, code, false);
                double balance = -module.AttributeAccess.GetAnyAttribute<double>(PowerUsageConstants.PowerConsumption, new AttributeAccessCode(), 0);
                if (feeds)
                {
                    // A feeding module closes the segment before it.
                    CloseSegment(segmentItems, segment);
                    segment = 0;
                    balance += module.AttributeAccess.GetAnyAttribute<double>(PowerUsageConstants.PowerSupply, new AttributeAccessCode(), 0);
                }

                PowerUsageItem item = new PowerUsageItem
                {
                    Module = GetTypeName(module),
                    Slot = module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0).ToString(CultureInfo.CurrentCulture),
                    PowerConsumption = FormatPower(balance)
                };
                items.Add(item);
                segmentItems.Add(item);
                segment += balance;
                total += balance;
            }
            CloseSegment(segmentItems, segment);

            items.Add(new PowerUsageItem
            {
                Module = new MultiLanguageString(PowerUsageConstants.Summary, typeof(DialogResource)).ToString(),
                Slot = string.Empty,
                PowerConsumption = FormatPower(total),
                IsOutOfRange = total < 0
            });
            return items.ToArray();
        }

        /// <summary>
        /// The grid rows of <see cref="GetAllPluggedModulesDetails"/>, with the columns the power
        /// usage grid binds and the out-of-range flag its validation reads.
        /// </summary>
        internal IList<IBrowsable> GetBrowsablesOfPluggedModuleDetails(IConfigObject configObject)
        {
            IList<IBrowsable> browsables = new List<IBrowsable>();
            foreach (PowerUsageItem item in GetAllPluggedModulesDetails(configObject))
            {
                HwcnCommonGridRowBrowsable browsable = new HwcnCommonGridRowBrowsable();

                SimplePropertyAdapter module = new SimplePropertyAdapter(PowerUsageConstants.TypeName, typeof(string));
                SimplePropertyAdapter slot = new SimplePropertyAdapter(PowerUsageConstants.Slot, typeof(string));
                SimplePropertyAdapter supply = new SimplePropertyAdapter(PowerUsageConstants.SupplyConsumption, typeof(string));
                SimplePropertyAdapter outOfRange = new SimplePropertyAdapter(PowerUsageConstants.IsOutOfRange, typeof(bool));

                module.PropertyValue = item.Module;
                slot.PropertyValue = item.Slot;
                supply.PropertyValue = item.PowerConsumption;
                outOfRange.PropertyValue = item.IsOutOfRange;

                module.Enable = slot.Enable = supply.Enable = true;
                // The supply cell of a row of an overloaded segment shows as an error.
                supply.PropertyValidateValueService = new PowerUsageValidateValueAdapter(browsable);

                browsable.PropertyAdapters.Add(module);
                browsable.PropertyAdapters.Add(slot);
                browsable.PropertyAdapters.Add(supply);
                browsable.PropertyAdapters.Add(outOfRange);

                browsables.Add(browsable);
            }
            return browsables;
        }

        private static void CloseSegment(List<PowerUsageItem> segmentItems, double segment)
        {
            foreach (PowerUsageItem item in segmentItems)
            {
                item.IsOutOfRange = segment < 0;
            }
            segmentItems.Clear();
        }

        private static string GetTypeName(IConfigObject module)
        {
            string typeName = module.AttributeAccess.GetAnyAttribute<string>("TypeName", new AttributeAccessCode(), null);
            return string.IsNullOrEmpty(typeName) ? module.ConfigObjectType?.Name : typeName;
        }

        private static string FormatPower(double watts)
        {
            return watts.ToString("0.##", CultureInfo.CurrentCulture) + " W";
        }
    }
}
