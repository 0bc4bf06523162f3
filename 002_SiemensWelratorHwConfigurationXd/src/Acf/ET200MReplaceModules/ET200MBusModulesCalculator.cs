using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    /// <summary>
    /// This class contains methods to calculate and display bus modules to the user based upon the base unit type.
    /// </summary>
    internal static class ET200MBusModulesCalculator
    {
        /// <summary>
        /// Method to populate item source for the Replace modules grid
        /// </summary>
        internal static List<ReplaceModuleItem> GetReplaceModuleItems(IConfigBase headModule)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // The value is discarded; only the access code matters, telling whether
            // DPVersionRunning exists.
            headModule.AttributeAccess.GetAnyAttribute<int>("DPVersionRunning", code, -99);

            ReplaceModuleItem defaultReplaceModuleItem = GetDefaultReplaceModuleItem(code.IsOkay, headModule);

            // The default item is always the first row, so the returned list is never empty.
            List<ReplaceModuleItem> replaceModuleItems = new List<ReplaceModuleItem>() { defaultReplaceModuleItem };

            // With the DP version the default row covers slots "1,2" and bus modules start at slot
            // 4; without it the default row is slot "0" and counting starts at 1.
            int startSlot = code.IsOkay ? 4 : 1;
            IList<int> fmModules = ET200MReplaceModulesConsistencyChecker.IsSpecialModule(headModule);
            int lastSlot = GetLastSlot(startSlot, fmModules, headModule);

            replaceModuleItems.AddRange(FillBusModules(lastSlot, startSlot, fmModules, headModule));

            return replaceModuleItems;
        }

        /// <summary>
        /// This method gets browsables for grid row in compact view.
        /// </summary>
        /// <param name="configObject"></param>
        /// <returns></returns>
        internal static IList<IBrowsable> GetBrowsablesOfPluggedModuleDetails(IConfigObject configObject)
        {
            IList<IBrowsable> browsables = new List<IBrowsable>();
            foreach (ReplaceModuleItem replaceItem in GetReplaceModuleItems(configObject.ConfigObject))
            {
                HwcnCommonGridRowBrowsable browsable = new HwcnCommonGridRowBrowsable();

                SimplePropertyAdapter slot = new SimplePropertyAdapter("Slot", typeof(string));
                SimplePropertyAdapter orderNumber = new SimplePropertyAdapter("ArticleNumber", typeof(string));

                slot.PropertyValue = replaceItem.Slot;
                orderNumber.PropertyValue = replaceItem.OrderNumber;

                slot.Enable = orderNumber.Enable = true;

                browsable.PropertyAdapters.Add(slot);
                browsable.PropertyAdapters.Add(orderNumber);

                browsables.Add(browsable);
            }

            return browsables;
        }

        /// <summary>
        /// Method to get the last slot number to be considered to find hole.
        /// </summary>
        private static int GetLastSlot(int slot, IList<int> fmModule, IConfigBase headModule)
        {
            int lastSlot = ET200MReplaceModulesConsistencyChecker.LastSlotFilled(headModule);

            // A last slot at an even distance from the start slot, or one right after a special
            // module, is raised by one. Example
            // with start 4 and last filled slot 8: this returns 9, giving pairs "4,5", "6,7",
            // "8,9".
            if (lastSlot >= slot && !fmModule.Contains(lastSlot))
            {
                if (fmModule.Contains(lastSlot - 1) || (lastSlot - slot) % 2 == 0)
                {
                    lastSlot++;
                }
            }

            return lastSlot;
        }

        /// <summary>
        /// Method to fill in the bus modules
        /// </summary>
        /// <param name="lastSlot">Last slot</param>
        /// <param name="startSlot">Starting slot</param>
        /// <param name="fmModule">FM module</param>
        /// <param name="headModule">Base Config Object</param>
        /// <returns></returns>
        private static IList<ReplaceModuleItem> FillBusModules(int lastSlot, int startSlot, IList<int> fmModule, IConfigBase headModule)
        {
            List<ReplaceModuleItem> replaceModuleItems = new List<ReplaceModuleItem>();

            // This loop runs only when there are no special modules. It builds pairs downward from
            // lastSlot, and the reverse below puts them in ascending order.
            while (startSlot < lastSlot && fmModule.Count == 0)
            {
                ReplaceModuleItem replaceModuleItem = new ReplaceModuleItem();
                replaceModuleItem.Slot = (lastSlot - 1).ToString() + "," + lastSlot.ToString();
                lastSlot -= 2;
                replaceModuleItem.OrderNumber = "6ES7 195-7HB00-0XA0";
                replaceModuleItems.Add(replaceModuleItem);
            }

            // The reverse runs before the second loop, so the items that loop adds are never
            // reordered.
            replaceModuleItems.Reverse();

            // This loop runs only when special modules exist and walks upward. Example with start
            // 4, a special module in slot 7 and slot 4 empty: "4", then "5,6", then "7".
            while (startSlot <= lastSlot && fmModule.Count > 0)
            {
                ReplaceModuleItem replaceModuleItem = new ReplaceModuleItem();

                //if slot contains special module, fill only that slot
                if (fmModule.Contains(startSlot))
                {
                    replaceModuleItem.Slot = startSlot.ToString();
                    replaceModuleItem.OrderNumber = "6ES7 195-7HC00-0XA0";
                    startSlot++;
                }
                else
                {
                    // This is -1 when no special slot lies above, which always leads to a pair.
                    int nearestIntVLModuleSlot = GetNearestSpecialModuleSlot(fmModule, startSlot);

                    //just checking in the nearestIntVLModuleslot if gap is even or odd
                    if (ET200MReplaceModulesConsistencyChecker.GetModuleBySlot(headModule, startSlot) == null &&
                        nearestIntVLModuleSlot != -1 && (nearestIntVLModuleSlot - startSlot) % 2 == 1)
                    {
                        replaceModuleItem.Slot = startSlot.ToString();
                        startSlot++;
                        replaceModuleItem.OrderNumber = "6ES7 195-7HC00-0XA0";
                    }
                    else
                    {
                        replaceModuleItem.Slot = startSlot.ToString() + "," + (startSlot + 1).ToString();
                        startSlot += 2;
                        replaceModuleItem.OrderNumber = "6ES7 195-7HB00-0XA0";
                    }
                }
                replaceModuleItems.Add(replaceModuleItem);
            }

            return replaceModuleItems;
        }

        /// <summary>
        /// Method to return the nearest "Special" module slot
        /// </summary>
        /// <param name="fmModule">List of special modules</param>
        /// <param name="currentSlot"> Current slot</param>
        /// <returns></returns>
        private static int GetNearestSpecialModuleSlot(IList<int> fmModule, int currentSlot)
        {
            // The list is copied so that sorting does not reorder the caller's list.
            List<int> specialModule = new List<int>(fmModule);
            specialModule.Sort();

            foreach (int slot in specialModule)
            {
                if (slot > currentSlot)
                {
                    return slot;
                }
            }

            return -1;
        }

        /// <summary>
        /// Method to return order number
        /// </summary>
        /// <param name="headModule">Base Config Object</param>
        /// <returns>Order Number</returns>
        private static string GetOrderNumber(IConfigBase headModule)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // A missing order number reads as empty, so it matches neither article number below.
            return headModule.AttributeAccess.GetAnyAttribute<string>("OrderNumber", code, string.Empty);
        }

        private static ReplaceModuleItem GetDefaultReplaceModuleItem(bool isDpVersionRunningPresent, IConfigBase headModule)
        {
            ReplaceModuleItem defaultReplaceModuleItem = new ReplaceModuleItem();

            defaultReplaceModuleItem.Slot = isDpVersionRunningPresent ? "1,2" : "0";

            string orderNumber = GetOrderNumber(headModule);
            // The two alternatives are offered only with the DP version present and a head module
            // other than the two listed.
            if (orderNumber.Equals("6ES7 153-3AA00-0XB0") ||
                orderNumber.Equals("6ES7 153-3AA01-0XB0") ||
                !isDpVersionRunningPresent)
            {
                defaultReplaceModuleItem.OrderNumber = "6ES7 195-7HA00-0XA0";
            }
            else
            {
                defaultReplaceModuleItem.OrderNumber = "6ES7 195-7HA00-0XA0" + " or " + "6ES7 195-7HD00-0XA0";
            }

            return defaultReplaceModuleItem;
        }
    }
}
