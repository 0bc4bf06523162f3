/*
 * Answers slot and occupancy questions about a rack, built either from a configured rack object or
 * from a rack type description; each constructor rejects null and sets only its own field. Queries
 * that need a plugged rack, such as slot order, occupied positions, the active backplane flag and
 * plug checks, return an empty list or false when only type information is held. Slot order comes
 * from parsing two semicolon-separated attribute strings of single numbers or "a-b" ranges and
 * removing the invisible positions from the available ones. Slot widths and the last slot are
 * delegated to utilities using whichever source was supplied.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    internal class RackRole : IRackRole
    {
        /// <summary>
        /// Set only by the rack constructor; stays null when the instance was built from type
        /// information.
        /// </summary>
        private readonly IConfigBase m_Rack;
        /// <summary>
        /// Set only by the type-info constructor; when non-null, slot widths and the last slot are
        /// read from it instead of the rack.
        /// </summary>
        private readonly IConfigObjectTypeInfo m_RackConfigObjectTypeInfo;



        internal RackRole(IConfigBase rack)
        {
            if (rack == null)
            {
                throw new ArgumentNullException("rack");
            }
            m_Rack = rack;
        }

        internal RackRole(IConfigObjectTypeInfo rackConfigObjectTypeInfo)
        {
            if (rackConfigObjectTypeInfo == null)
            {
                throw new ArgumentNullException("rackConfigObjectTypeInfo");
            }
            m_RackConfigObjectTypeInfo = rackConfigObjectTypeInfo;
        }

        #region IRackRole Members

        /// <summary>
        /// Both attributes default to an empty string when absent, and an empty available string
        /// gives an empty result whatever the invisible string holds.
        /// </summary>
        IList<int> IRackRole.GetOrderedSlotNumbers()
        {
            if (m_Rack == null) return new List<int>();

            var access = new AttributeAccessCode();
            var available = m_Rack.AttributeAccess.GetAnyAttribute<string>("AvailablePositionNumbers", access, string.Empty);
            var invisible = m_Rack.AttributeAccess.GetAnyAttribute<string>("InvisiblePositionNumbers", access, string.Empty);
            return GetOrderedSlotNumbers(available, invisible);
        }



        IDictionary<int, int> IRackRole.SlotWidths
        {
            get { return GetSlotWidths(); }
        }



        int IRackRole.LastSlot
        {
            get
            {
                if (m_RackConfigObjectTypeInfo == null)
                {
                    return AttributeUtilities.GetHighestAvailablePositionNumber(m_Rack);
                }
                else
                {
                    return AttributeUtilities.GetHighestAvailablePositionNumber(m_RackConfigObjectTypeInfo);
                }
            }
        }



        IEnumerable<int> IRackRole.GetPositionNumbersOfModulesInRack(IConfigBase currentModule)
        {
            return GetPositionNumbersOfModulesInRack(currentModule);
        }



        bool IRackRole.IsActiveBackPlane
        {
            get
            {
                // The null-conditional makes the result false when no rack object is held, and a
                // missing attribute also defaults to false.
                return m_Rack?.AttributeAccess.GetAnyAttribute<bool>("IsActiveBackplaneRack", new AttributeAccessCode(), false) ?? false;
            }
        }



        bool IRackRole.IsModulePluggedInPositionNumber(int positionNumber)
        {
            if (m_Rack == null)
            {
                return false;
            }
            // Any element found at the position counts as plugged, whatever its type.
            object module = NavigationUtilities.GetElementByPositionNumber(m_Rack, positionNumber);
            return module != null;
        }

        #endregion IRackRole Members

        #region Private Methods

        /// <summary>
        /// Example: available "1-4;6" and invisible "2" parse to 1,2,3,4,6 and then become 1,3,4,6.
        /// Insertion order from the string is kept and nothing is sorted. Each number occurs at
        /// most once, so a single Remove takes it out fully.
        /// </summary>
        private IList<int> GetOrderedSlotNumbers(string available, string invisible)
        {
            IList<int> availableNumbers = new List<int>();
            if (!String.IsNullOrEmpty(available))
            {
                availableNumbers = ParseNumberList(available);
                if (!String.IsNullOrEmpty(invisible))
                {
                    foreach (int i in ParseNumberList(invisible))
                    {
                        availableNumbers.Remove(i);
                    }
                }
            }
            return availableNumbers;
        }



        private IList<int> ParseNumberList(string numberListString)
        {
            IList<int> numberList = new List<int>();
            if (!String.IsNullOrEmpty(numberListString))
            {
                char[] delimiterChars = { ';' };
                string[] entries = numberListString.Split(delimiterChars);

                char[] subStringDelimiter = { '-' };

                foreach (string entry in entries)
                {
                    // A leading minus splits into an empty first part, so "-3" becomes two parts
                    // and is dropped when the empty part fails to parse. An entry with two dashes
                    // gives three parts and is ignored.
                    string[] subEntries = entry.Split(subStringDelimiter);
                    ParseSubEntries(numberList, subEntries);
                }
            }
            return numberList;
        }



        private void ParseSubEntries(ICollection<int> numberList, string[] subEntries)
        {
            // Only one-part and two-part entries are used. Text that does not parse as an integer
            // is skipped without error.
            if (subEntries.Length == 2)
            {
                ParseMultipeSubEntries(numberList, subEntries);
            }
            else if (subEntries.Length == 1)
            {
                ParseSingleSubEntry(numberList, subEntries);
            }
        }



        private void ParseSingleSubEntry(ICollection<int> numberList, string[] subEntries)
        {
            int i = -1;
            if (Int32.TryParse(subEntries[0], out i))
            {
                // This check keeps the list free of duplicates across overlapping entries.
                if (!numberList.Contains(i))
                {
                    numberList.Add(i);
                }
            }
        }



        /// <summary>
        /// Ranges are inclusive and may run downward, so "5-3" adds 5, 4, 3 in that order. Numbers
        /// already present are skipped.
        /// </summary>
        private void ParseMultipeSubEntries(ICollection<int> numberList, string[] subEntries)
        {
            int firstInt = -1;
            int secondInt = -1;
            if (Int32.TryParse(subEntries[0], out firstInt) && Int32.TryParse(subEntries[1], out secondInt))
            {
                if (secondInt >= firstInt)
                {
                    for (int i = firstInt; i <= secondInt; i++)
                    {
                        if (!numberList.Contains(i))
                        {
                            numberList.Add(i);
                        }
                    }
                }

                else
                {
                    for (int i = firstInt; i >= secondInt; i--)
                    {
                        if (!numberList.Contains(i))
                        {
                            numberList.Add(i);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Collects every position covered by a module of the rack except currentModule. For
        /// example, a module at position 4 with width 3 contributes 4, 5 and 6. The list is sorted
        /// before returning, and no duplicate check is made if modules overlap.
        /// </summary>
        private IList<int> GetPositionNumbersOfModulesInRack(IConfigBase currentModule)
        {
            List<int> returnList = new List<int>();

            if (m_Rack == null)
            {
                return returnList;
            }

            var moduleList = NavigationUtilities.GetModulesOfRack(m_Rack);
            foreach (IConfigBase module in moduleList)
            {
                if (DeviceItemType.IsModule(module))
                {
                    // A null currentModule excludes nothing. Otherwise the comparison is by
                    // reference, so only that exact object is left out.
                    if ((currentModule == null) || (module != currentModule))
                    {
                        int positionnumber = AttributeUtilities.GetPositionNumber(module);
                        int width = AttributeUtilities.GetDeviceItemWidth(module);

                        if (width == 1)
                        {
                            returnList.Add(positionnumber);
                        }
                        else
                        {
                            // A width of zero or less makes this loop add nothing.
                            for (int i = positionnumber; i <= positionnumber + width - 1; i++)
                            {
                                returnList.Add(i);
                            }
                        }
                    }
                }
            }

            returnList.Sort();
            return returnList;
        }

        private IDictionary<int, int> GetSlotWidths()
        {
            // Uses the type information when present and otherwise the rack object.
            if (m_RackConfigObjectTypeInfo == null)
            {
                return GeneralUtilities.GetSlotWidths(m_Rack);
            }
            else
            {
                return GeneralUtilities.GetSlotWidths(m_RackConfigObjectTypeInfo);
            }
        }

        #endregion Private Methods
    }
}
