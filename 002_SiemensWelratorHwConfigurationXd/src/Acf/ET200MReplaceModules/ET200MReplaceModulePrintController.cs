/*
 * Writes a head module's replace-modules settings into a printing section. Print reads
 * PullPlugAlarm and then lets ET200MReplaceModulesConsistencyChecker.IsEnabled choose between two
 * paths. The enabled path prints the checkbox rows and then a grid of bus modules from
 * ET200MBusModulesCalculator.GetReplaceModuleItems. The disabled path prints checkbox rows only,
 * leaving some out. The caller's isDpVersionRunningPresent flag decides whether the start-up row,
 * read from RunOnConfigFault, appears. The head module passed to the constructor is the only
 * state, and every label is a DialogResource string.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    /// <summary>
    /// This class has method to print only the modified attributes
    /// </summary>
    internal class ET200MReplaceModulePrintController
    {
        /// <summary>
        /// Config base object
        /// </summary>
        private IConfigBase m_HeadModule;
        
        /// <summary>
        /// Text for "Order Number"
        /// </summary>
        private string OrderNumberOfRackText
        {
            // A new MultiLanguageString is built on every read of these label properties, and no
            // text is cached.
            get { return GetMultiLangauageString("ReplaceModules_Label_OrderNumberOfRack"); }
        }

        /// <summary>
        /// Text for "Replace Modules during Operation (Hot Swapping)"
        /// </summary>
        private string ReplaceModulesText
        {
            get { return GetMultiLangauageString("ReplaceModules_CheckBox_Operation"); }
        }

        /// <summary>
        /// Text for "Start Up without Configured Modules"
        /// </summary>
        private string StartUpText
        {
            get { return GetMultiLangauageString("ReplaceModules_CheckBox_Startup"); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="headModule">Base Config Object</param>
        public ET200MReplaceModulePrintController(IConfigBase headModule)
        {
            m_HeadModule = headModule;
        }

        /// <summary>
        /// Print Method
        /// </summary>
        /// <param name="printItem"></param>
        /// <param name="printingRootSection"></param>
        /// <param name="isDpVersionRunningPresent"></param>
        internal void Print(IActionDataPrintItem printItem, IPrintingSection printingRootSection, bool isDpVersionRunningPresent)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // If the attribute cannot be read, the value defaults to false, and the printed
            // checkbox value is this bool's ToString, "True" or "False".
            bool pullPlugAlarm = m_HeadModule.AttributeAccess.GetAnyAttribute<bool>("PullPlugAlarm", code, false);
            code.Reset();
            // The branch depends on IsEnabled, not on pullPlugAlarm itself, but both paths print
            // the pullPlugAlarm value wherever they print the replace checkbox.
            if (ET200MReplaceModulesConsistencyChecker.IsEnabled(m_HeadModule))
            {
               PrintReplaceModuleEnabled(isDpVersionRunningPresent,printingRootSection,pullPlugAlarm,printItem);
               // The bus module grid is printed only in the enabled branch, after the checkbox and
               // order number rows.
               PrintGridData(printItem,printingRootSection);
            }
            else
            {
                PrintReplaceModuleDisabled(isDpVersionRunningPresent,printingRootSection,pullPlugAlarm,printItem);         
           }           
        }

        /// <summary>
        /// Print method when replace modules is checked
        /// </summary>
        /// <param name="isDpVersionRunningPresent"></param>
        /// <param name="printingRootSection"></param>
        /// <param name="pullPlugAlarm"></param>
        /// <param name="printItem"></param>
        private void PrintReplaceModuleEnabled(bool isDpVersionRunningPresent, IPrintingSection printingRootSection, bool pullPlugAlarm, IActionDataPrintItem printItem)
        {
            printingRootSection.AddProperty("CheckBoxReplace", ReplaceModulesText, pullPlugAlarm.ToString(),
                                                    null, 1, true, 100, printItem);
            // The start-up row needs DPVersionRunning, the same attribute that makes the
            // calculator start at slot 4 and list "1,2" as the default slot.
            if (isDpVersionRunningPresent)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                bool alarmEnable = m_HeadModule.AttributeAccess.GetAnyAttribute<bool>("RunOnConfigFault", code, false);
                printingRootSection.AddProperty("CheckBoxStartUp", StartUpText, alarmEnable.ToString(),
                                                         null, 1, true, 100, printItem);
            }
            // The rack order number is a fixed literal and is not read from the head module.
            printingRootSection.AddProperty("LabelOrderNumber", OrderNumberOfRackText,"6ES7-195-1GA00-0XA0",null, 1, true, 100, printItem);
           }

        /// <summary>
        /// Print method to print bus modules
        /// </summary>
        /// <param name="printItem"></param>
        /// <param name="printingRootSection"></param>
        private void PrintGridData(IActionDataPrintItem printItem, IPrintingSection printingRootSection)
        {
            int rowCount = 0;
            // The calculator always puts the default item first, so this list has at least one
            // row.
            List<ReplaceModuleItem> replaceItems = ET200MBusModulesCalculator.GetReplaceModuleItems(m_HeadModule);
            // Two nested sections are made here: a titled heading, then an untitled fieldset under
            // it that holds the first row. GUID ids keep every section and property id distinct.
            printingRootSection = printingRootSection.AddSubSection("ET200MReplaceModuleGrid", GetMultiLangauageString("ReplaceModules_Print_ListOfBusModules"), 100, PrintingSectionStyle.Normal, int.MaxValue, printItem);
            printingRootSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(), string.Empty, rowCount, PrintingSectionStyle.FieldSet, int.MaxValue, printItem);
            foreach (ReplaceModuleItem replaceItem in replaceItems)
            {
                IPrintingSection subSection = null;
                // The first item reuses the fieldset made above. Each later item gets a new
                // fieldset nested under that first one, with rowCount passed as its numeric
                // argument. For three items, the first is placed directly in fieldset A, and the
                // second and third get children of A with 1 and 2.
                if (rowCount > 0)
                {
                    subSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(), string.Empty, rowCount, PrintingSectionStyle.FieldSet, int.MaxValue, printItem);
                }
                else
                {
                    subSection = printingRootSection;
                }
                // Slot and order number go into the same fieldset, the slot with argument 0 and
                // the order number with 1, each under a fresh GUID id.
                subSection.AddProperty(Guid.NewGuid().ToString(), GetMultiLangauageString("ReplaceModules_Column_Slot"), replaceItem.Slot, null, 0, false, int.MaxValue, printItem);
                subSection.AddProperty(Guid.NewGuid().ToString(), GetMultiLangauageString("ReplaceModules_Column_OrderNumber"), replaceItem.OrderNumber, null, 1, false, int.MaxValue, printItem);
                rowCount++;
            }
        }

        /// <summary>
        /// Print method when replace modules is unchecked
        /// </summary>
        /// <param name="isDpVersionRunningPresent"></param>
        /// <param name="printingRootSection"></param>
        /// <param name="pullPlugAlarm"></param>
        /// <param name="printItem"></param>
        private void PrintReplaceModuleDisabled(bool isDpVersionRunningPresent, IPrintingSection printingRootSection, bool pullPlugAlarm, IActionDataPrintItem printItem)
        {
            // The master is only consulted in the DPVersionRunning branch, to check the device
            // subtype.
            IConfigObject master = NavigationUtilities.GetMaster(m_HeadModule);
            if (isDpVersionRunningPresent)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                bool alarmEnable = m_HeadModule.AttributeAccess.GetAnyAttribute<bool>("RunOnConfigFault", code, false);
                printingRootSection.AddProperty("CheckBoxStartUp", StartUpText, alarmEnable.ToString(),
                                                         null, 1, true, 100, printItem);

                //S300 can be always not sorted.because they have channels and other system modules to consider.
                // for that reason in S300 there will be print.
                if (master != null && !Subtype.IsSystem300(NavigationUtilities.GetDevice(master)))
                {
                    // When the master is null or the device is System300, only the start-up row is
                    // printed in this branch.
                    printingRootSection.AddProperty("CheckBoxReplace", ReplaceModulesText, pullPlugAlarm.ToString(),
                                                            null, 1, true, 100, printItem);
                    printingRootSection.AddProperty("LabelOrderNumber", OrderNumberOfRackText, "6ES7-195-1GA00-0XA0", null, 1, true, 100, printItem);
                }
            }
            else
            {
                // Without DPVersionRunning there is no start-up row, and the replace checkbox and
                // rack order number are printed unconditionally.
                printingRootSection.AddProperty("CheckBoxReplace", ReplaceModulesText, pullPlugAlarm.ToString(),
                                                        null, 1, true, 100, printItem);
                printingRootSection.AddProperty("LabelOrderNumber", OrderNumberOfRackText, "6ES7-195-1GA00-0XA0", null, 1, true, 100, printItem);
            }
        }

        /// <summary>
        /// Method to get text for the resource ids
        /// </summary>
        /// <param name="resourceId">Resource Id</param>
        /// <returns>Text</returns>
        private string GetMultiLangauageString(string resourceId)
        {
            // The resource id is looked up against DialogResource, and ToString yields the text
            // that is printed.
            return new MultiLanguageString(resourceId, typeof(DialogResource)).ToString();
        }
    }
}
