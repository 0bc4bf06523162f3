/*
 * Static helpers for a tag grid. They load the tag and command services from a working context and
 * find the module that carries the clock-memory or quality-information attribute. They also sort
 * module subtypes by matching fixed text fragments and scan grid rows by address and tag name. The
 * analog-module methods compare a tag's byte range with a channel's byte range and then call
 * AddUdtAdapters, which adds a read-only name adapter plus icon and address adapters to a row's
 * TagPropertyContainer under one column name. Every attribute probe passes a fresh code from
 * GetNew to GetAnyAttribute and checks IsOkay right after, so each read is judged on its own, and
 * no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    
    /// <summary>
    /// Every member is stateless, so callers may use them in any order.
    /// </summary>
    internal static class UserTagHelper
    {
        
        /// <summary>
        /// A null working context gives null through the null-conditional call, and the "as" cast
        /// gives null if the loaded object does not implement ITagService, so callers must check
        /// for null.
        /// </summary>
        internal static ITagService GetTagService(IWorkingContext workingContext)
        {
            return workingContext?.DlcManager.Load("Siemens.Automation.DomainServices.TagService", false) as ITagService;
        }

        /// <summary>
        /// Works like GetTagService: a null context or a loaded object of another type gives null.
        /// </summary>
        internal static ICommandProcessor GetCommandProcessor(IWorkingContext workingContext)
        {
            return workingContext?.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
        }

        /// <summary>
        /// Picks which attribute name later probes use for clock memory, based on IsPlusCPU. Both
        /// GetModuleContainingClockMemory and callers of IsSystemOrClockMemoryBitEnabled depend on
        /// this name matching the CPU kind.
        /// </summary>
        internal static string GetCpuClockMemoryAttribute(ICoreObject plcCoreObject)
        {
            if (!IsPlusCPU(plcCoreObject))
            {
                return "ClockMemory";
            }
            return "UseClockFlags";
        }

        /// <summary>
        /// Reads the boolean attribute through the IControllerTarget type name with a default of
        /// false. The read's own result is not checked here, so a CPU without the attribute counts
        /// as not being this kind.
        /// </summary>
        internal static bool IsPlusCPU(ICoreObject coreObject)
        {
            CoreAttributeAccess.GetAttribute(coreObject, "SupportsAddressingByRuntimeIdentifier",
                typeof(IControllerTarget).FullName, out bool value, false, false);
            return value;
        }

        /// <summary>
        /// Plain case-sensitive substring checks on SubType against five fixed fragments; a null
        /// SubType would throw.
        /// </summary>
        internal static bool IsContainsIntegratedSubmodules(Subtype moduleSubType)
        {
            return moduleSubType.SubType.Contains("ET200eco.IM") ||
                   moduleSubType.SubType.Contains("ET200clean.IM") ||
                   moduleSubType.SubType.Contains("ET200L.IM") || moduleSubType.SubType.Contains("ET200S.IM") || 
                   moduleSubType.SubType.Contains("CFU.IM.PN");
        }
        
        /// <summary>
        /// Looks for the memory attribute in up to three places and stops at the first read that
        /// succeeds. First it reads a bool on configObject. Then, for each sub object in turn, it
        /// reads a bool and after that a uint, where a nonzero uint means enabled. Last, it reads a
        /// uint on configObject. If every read fails, it returns whatever the last failed bool read
        /// returned. The bool read comes before the uint read, so an attribute stored as bool is
        /// never seen as a number.
        /// </summary>
        internal static bool IsSystemOrClockMemoryBitEnabled(IConfigBase configObject,
            ICoreObjectCollection cpuSubCoreObjects, string memoryAttribute)
        {
            // One access code object is reused. GetNew is called for each read so that IsOkay
            // shows only the result of the read just made.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool isSysMemOrClockMemoryEnabled = configObject.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), false);

            if (accessCode.IsOkay)
            {
                return isSysMemOrClockMemoryEnabled;
            }

            foreach (ICoreObject cpuSubCoreObject in cpuSubCoreObjects)
            {
                // Each sub object is turned into its config here; the result is used without a
                // null check.
                IConfigBase subConfig = TagUtility.GetConfigObjectFromCoreObject(cpuSubCoreObject);
                isSysMemOrClockMemoryEnabled = subConfig.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), false);
                if (accessCode.IsOkay)
                {
                    return isSysMemOrClockMemoryEnabled;
                }
                // This second read is reached only when the bool read failed, for example when the
                // attribute is stored as a number on this sub object.
                uint isSysOrClockMemoryValue = subConfig.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), (uint)0);
                if (accessCode.IsOkay)
                {
                    return (isSysOrClockMemoryValue != 0);
                }
            }

            // The numeric fallback on the main config runs only after all sub objects failed, so a
            // sub object that has the attribute always wins over the numeric form on configObject.
            uint value = configObject.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), (uint)0);
            if (accessCode.IsOkay)
            {
                return (value != 0);
            }
            return isSysMemOrClockMemoryEnabled;
        }

        /// <summary>
        /// Returns the first referenced element of a CPU on which the memory attribute can be read,
        /// as either bool or uint, and falls back to the CPU itself. Only the success of the read
        /// is tested, not its value, so this finds where the setting lives, not whether it is
        /// turned on. A non-CPU object, a null link collection or no hit gives null.
        /// </summary>
        internal static ICoreObject GetModuleContainingClockMemory(ICoreObject coreObject)
        {
            if (DeviceItemType.IsCpu(coreObject))
            {
                IConfigBase cpuConfig = TagUtility.GetConfigObjectFromCoreObject(coreObject);
                const GetLinkedObjectsFlags flags = GetLinkedObjectsFlags.OnlyReferenced;
                // The using block disposes the linked-object collection on every return path
                // inside it.
                using (ICoreObjectCollection alleObjectCol = coreObject.GetLinkedObjects(HWObjectData.Elements, flags))
                {
                    if (alleObjectCol == null)
                    {
                        return null;
                    }

                    // The attribute name is chosen once per CPU, so every element is probed under
                    // the same name.
                    string memoryAttribute = GetCpuClockMemoryAttribute(coreObject);
                    AttributeAccessCode accessCode = new AttributeAccessCode();

                    foreach (ICoreObject item in alleObjectCol)
                    {
                        IConfigBase config = TagUtility.GetConfigObjectFromCoreObject(item);
                        // The value read is thrown away; only IsOkay matters here.
                        config.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), false);
                        if (accessCode.IsOkay)
                        {
                            return item;
                        }
                        // Uint probe for elements whose attribute is stored as a number rather
                        // than a bool.
                        config.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), 0U);
                        if (accessCode.IsOkay)
                        {
                            return item;
                        }
                    }

                    // The CPU is returned when either the bool read or the uint read succeeds on it.
                    cpuConfig.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), false);
                    if (accessCode.IsOkay)
                    {
                        return coreObject;
                    }
                    if (!accessCode.IsOkay)
                    {
                        cpuConfig.AttributeAccess.GetAnyAttribute(memoryAttribute, accessCode.GetNew(), 0U);
                        if (accessCode.IsOkay)
                        {
                            return coreObject;
                        }
                    }
                }   
            }

            return null;
        }
        
        /// <summary>
        /// Applies only when Subtype reports one of the three system families checked below; any
        /// other object gives null. Descendants that have address objects are searched first, and
        /// the first one on which "QualityInformation" can be read as a bool is returned. After
        /// that the object itself is tried. As with clock memory, this tests whether the attribute
        /// is present, not what it holds.
        /// </summary>
        internal static ICoreObject GetModuleContainingQualityInfo(ICoreObject coreObject)
        {
            IConfigBase config = TagUtility.GetConfigObjectFromCoreObject(coreObject);
            if (Subtype.IsSystem1200(config) || Subtype.IsSystem1200G2(config)
                                             || Subtype.IsSystem1500(config))
            {
                // The order of this list decides which module wins when several carry the
                // attribute.
                List<ICoreObject> hwCoreObjects = GetAllSubCoreObjectsHavingAddressObjects(coreObject);
                AttributeAccessCode accessCode = new AttributeAccessCode();

                foreach (ICoreObject item in hwCoreObjects)
                {
                    IConfigBase itemConfig = TagUtility.GetConfigObjectFromCoreObject(item);
                    // The bool value is ignored; a successful read marks the module that holds the
                    // setting.
                    itemConfig.AttributeAccess.AttributeAccess.GetAnyAttribute("QualityInformation", accessCode.GetNew(), false);
                    if (accessCode.IsOkay)
                    {
                        return item;
                    }
                }

                config.AttributeAccess.AttributeAccess.GetAnyAttribute("QualityInformation", accessCode.GetNew(), false);
                if (accessCode.IsOkay)
                {
                    return coreObject;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Always returns a list, which is empty when the object is not a DeviceItemBaseData.
        /// IoChannelUtility fills the list passed to it.
        /// </summary>
        internal static List<ICoreObject> GetAllSubCoreObjectsHavingAddressObjects(ICoreObject coreObject)
        {
            List<ICoreObject> sumCoreObjects = new List<ICoreObject>();
            if (coreObject.IsTypeOf(typeof(DeviceItemBaseData)))
            {
                IoChannelUtility.GetTreeItemsHavingAddressObj(coreObject, sumCoreObjects);
            }
            return sumCoreObjects;
        }

        /// <summary>
        /// Returns true as soon as any rule matches, in this order: the SM, FM or Motorstarter
        /// flags, then a set of fixed subtype patterns, then the general fragment list. Some checks
        /// use the ToString text and others use the SubType property. Only the "CPU", "CFU.IO" and
        /// "CFU.HART" checks ignore case.
        /// </summary>
        internal static bool IsSignalModule(Subtype moduleSubType)
        {
            if (moduleSubType.SM || moduleSubType.FM || moduleSubType.Motorstarter)
            {
                return true;
            }

            // The ToString text is upper-cased just for the comparisons against upper-case
            // fragments, so "cpu" and "CPU" match alike.
            string subType = moduleSubType.ToString();
            if (subType.ToUpperInvariant().Contains("CPU"))
            {
                return true;
            }

            if (moduleSubType.SubType.EndsWith("ASi.ASIsafe"))
            {
                return true;
            }

            if (IsDalrilinDevices(moduleSubType))
            {
                return true;
            }

            // Checking for 6ES71597UP000AB0 Order Number for ET200SP Remote Controller
            if (moduleSubType.SubType.Equals("GSD.DeviceItem.PN"))
            {
                return true;
            }

            //Checking for pulse generator present in CPU1515TF and above
            if (moduleSubType.SubType.Equals("S71500.TM.PTO"))
            {
                return true;
            }

            //Checking for Control Unit
            if (subType.ToUpperInvariant().Contains("CFU.IO")||
                moduleSubType.SubType.Equals("CFU.PA.Master") || 
                subType.ToUpperInvariant().Contains("CFU.HART"))
            {
                return true;
            }
            
            if (IsGeneralSignaModuleType(subType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Case-sensitive substring checks, so short fragments such as "PM" match any subtype text
        /// that contains those letters anywhere.
        /// </summary>
        private static bool IsGeneralSignaModuleType(string subType)
        {
            if ((subType.Contains("IM.PB")) || (subType.Contains("PM")) ||
                (subType.Contains("Pneumatic")) || (subType.Contains("RFID")) ||
                (subType.Contains("SignalBoard")) || (subType.Contains("Integrated")) ||
                (subType.Contains("ET200SP.Special.Servermodule")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// List the MLFB Families of Dalrilin Innovation and Classic Family 
        /// </summary>
        private static bool IsDalrilinDevices(Subtype moduleSubType)
        {
            // Each of the two "SimocodePro" rules needs both the prefix and its own suffix. The
            // other rules need only a prefix, and all the comparisons are case-sensitive.
            if ((moduleSubType.SubType.StartsWith("SimocodePro") && moduleSubType.SubType.EndsWith("InvIO")) || //Innovations "6EP7192-2SC09-0AB0"
                (moduleSubType.SubType.StartsWith("SimocodePro") && moduleSubType.SubType.EndsWith("DMFP")) || //Classic EasyOperationUnit3RU6 "6EP7144-2EU22-0AB0"
                // Classic Family
                moduleSubType.SubType.StartsWith("DSStarter.Module") || //3RA6410-1BB32-0AA0
                moduleSubType.SubType.StartsWith("DSStarter3RW5.BaseUnit") || //3RW55-22BB34
                moduleSubType.SubType.StartsWith("M200D.Module") || //3RK33030AA151AK6
                moduleSubType.SubType.StartsWith("SafetyRelay.BasicUnit") || //3RM1001-1GW40
                moduleSubType.SubType.StartsWith("SimocodeM") //3RM16101AA212AM0"
               )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Filters by type only: any element that is not an ITagRowItem, null included, is dropped,
        /// and the order of the rest is kept.
        /// </summary>
        internal static ITagRowItem[] GetValidSelectedNonEmptyGridRows(object[] rowObjects)
        {
            return rowObjects.OfType<ITagRowItem>().ToArray();
        }

        /// <summary>
        /// Tests only the length, with 128 characters accepted and 129 refused; a null string
        /// throws.
        /// </summary>
        internal static bool IsValidTag(string firstClipboardText)
        {
            return firstClipboardText.Length <= 128;
        }

        /// <summary>
        /// A row counts as read-only only when both its tag name and its tag table contain "|"; one
        /// of them alone is not enough.
        /// </summary>
        internal static bool IsReadonlyRow(ITagRowItem row)
        {
            return row.TagName.Contains("|") && row.TagTable.Contains("|");
        }

        /// <summary>
        /// The column array is used only for null and length checks. The rows always come from the
        /// grid's first selected area, and the result is true if any of those rows has a non-empty
        /// tag name.
        /// </summary>
        internal static bool IsTagExistsInSelectedArea(Grid grid, string[] selectedNumberOfColumns)
        {
            if (selectedNumberOfColumns == null)
            {
                return false;
            }

            if (selectedNumberOfColumns.Length != 0)
            {
                ITagRowItem[] gridRows = TagUtility.GetValidRowsFromFirstSelectedArea(grid);

                if (gridRows == null || gridRows.Length == 0)
                {
                    return false;
                }

                foreach (ITagRowItem row in gridRows)
                {
                    if (!string.IsNullOrEmpty(row.TagName))
                    {
                        return true;
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Walks the grid forward from the row at currentTagAddress through up to
        /// numberOfRowsToCheck following addresses and stops at the first row that has a name.
        /// Example: rows A, B, C, none named, starting at A with a count of 2. A matches, so the
        /// count becomes 1 and the next address is B. B matches at a later index, so the count
        /// becomes 0. Its next address is C, but the count of 0 breaks the loop and the method
        /// returns false.
        /// </summary>
        internal static bool CheckIfAnyTagExistsOnPasteRequest(GridViewData viewData, string currentTagAddress, int numberOfRowsToCheck)
        {
            for (int i = 0; i < viewData.GetRowCount(); i++)
            {
                ITagRowItem row = viewData.RowFromIndex(i) as ITagRowItem;
                if (row != null && row.Address == currentTagAddress)
                {
                    // The count drops before the zero test, so a count of 1 looks at exactly one
                    // row.
                    numberOfRowsToCheck--;
                    if (!string.IsNullOrEmpty(row.TagName))
                    {
                        return true;
                    }

                    // The next address is found by a separate full scan, and the outer loop goes
                    // on from its own index. This works because GetNextAddress returns the row
                    // that follows the match.
                    currentTagAddress = GetNextAddress(viewData, currentTagAddress);
                    if (string.IsNullOrEmpty(currentTagAddress) || numberOfRowsToCheck == 0)
                    {
                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the address of the first ITagRowItem after the first row whose address equals
        /// currentTagAddress. Rows of other types are skipped. An empty string means either no row
        /// matched or the match was the last row.
        /// </summary>
        private static string GetNextAddress(GridViewData viewData, string currentTagAddress)
        {
            bool isCheckNextTagAddress = false;
            for (int i = 0; i < viewData.GetRowCount(); i++)
            {
                ITagRowItem row = viewData.RowFromIndex(i) as ITagRowItem;
                if (row != null)
                {
                    if (isCheckNextTagAddress)
                    {
                        return row.Address;
                    }

                    if (row.Address == currentTagAddress)
                    {
                        isCheckNextTagAddress = true;
                    }
                }
            }

            return string.Empty;
        }
        
        /// <summary>
        /// First match only; -1 means no ITagRowItem has that address.
        /// </summary>
        internal static int GetRowIndexAtAddress(GridViewData viewData, string address)
        {
            for (int i = 0; i < viewData.GetRowCount(); i++)
            {
                ITagRowItem row = viewData.RowFromIndex(i) as ITagRowItem;
                if (row != null && row.Address == address)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Adds an icon adapter under column name + "UdtIcon" and an address adapter under column
        /// name + "Address". An existing icon property ends the method early, so the address
        /// adapter is skipped too; repeated calls for the same column therefore add nothing.
        /// </summary>
        internal static void AddTagIconAndAddressAdapters(string dynamicColumnName, object tagIcon,
            string tagAddress, TagPropertyContainer tagContainer)
        {
            //Add column fields for Tag Icon
            string dynamicTagIconColumnName = dynamicColumnName + "UdtIcon";
            if (tagContainer.Properties.Contains(dynamicTagIconColumnName))
            {
                return;
            }

            TagPropertyAdapter dynamicTagIconAdapter = new TagPropertyAdapter(dynamicTagIconColumnName, tagIcon);
            tagContainer.AddPropertyAdapter(dynamicTagIconAdapter);

            //Add column fields for Tag Address
            string dynamicAddressColumnName = dynamicColumnName + "Address";
            if (tagContainer.Properties.Contains(dynamicAddressColumnName))
            {
                return;
            }

            TagPropertyAdapter tagAddressAdapter = new TagPropertyAdapter(dynamicAddressColumnName, tagAddress);
            tagContainer.AddPropertyAdapter(tagAddressAdapter);
        }
        
        /// <summary>
        /// Callers must pass non-null details, since .Value throws otherwise. Adapters are added
        /// only when the tag's start byte lies inside the channel's byte range, bounds included.
        /// Example: channel bytes 4 to 5 with a tag starting at 5 gets the bit icon, while a tag
        /// starting at 6 gets nothing.
        /// </summary>
        internal static void AddBoolAdaptersForAnalogModule(AddressDetails? tagAddressDetails,
            AddressDetails? channelAddressDetails, 
            string tagName, 
            ITagRowItem gridRow,
            string subColumnName)
        {
            int tagStartByteAdd = tagAddressDetails.Value.StartByteAddress;
            int channelStartByteAdd = channelAddressDetails.Value.StartByteAddress;
            int channelEndByteAdd = channelAddressDetails.Value.EndByteAddress;

            if (tagStartByteAdd >= channelStartByteAdd && tagStartByteAdd <= channelEndByteAdd) 
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ICO_IECPL_AListBitInChannel"));
            }
        }

        /// <summary>
        /// Chooses between two icons by where the tag starts. Example with channel bytes 4 to 5: a
        /// tag starting at 5 gets the second-byte icon, one starting at 4 gets the first-byte icon,
        /// and one starting at 3 or 6 adds no adapters.
        /// </summary>
        internal static void AddByteAdaptersForAnalogModules(AddressDetails? tagAddressDetails,
            AddressDetails? channelAddressDetails, 
            string tagName, 
            ITagRowItem gridRow,
            string subColumnName)
        {
            int tagStartByteAdd = tagAddressDetails.Value.StartByteAddress;
            int channelStartByteAdd = channelAddressDetails.Value.StartByteAddress;
            int channelEndByteAdd = channelAddressDetails.Value.EndByteAddress;

            if (tagStartByteAdd > channelStartByteAdd && tagStartByteAdd <= channelEndByteAdd)
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ArrayCoversSecondByteInWord"));
            }
            else if (tagStartByteAdd == channelStartByteAdd)
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ArrayCoversFirstByteInWord"));
            }
        }
        
        /// <summary>
        /// The branches are tested in order and at most one runs. Example with channel bytes 10 to
        /// 11: a tag from 10 covers the full word, a tag from 11 is the head, a tag from 8 to 13 is
        /// the middle, and a tag from 8 to 11 is the foot.
        /// </summary>
        internal static void AddWordAdaptersForAnalogModule(AddressDetails? tagAddressDetails,
            AddressDetails? channelAddressDetails, 
            string tagName, 
            ITagRowItem gridRow,
            string subColumnName)
        {
            int tagStartByteAdd = tagAddressDetails.Value.StartByteAddress;
            int channelStartByteAdd = channelAddressDetails.Value.StartByteAddress;
            int channelEndByteAdd = channelAddressDetails.Value.EndByteAddress;
            
            //TAG COVERS FULL WORD
            if (tagStartByteAdd == channelStartByteAdd)
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ArrayCoversFullyWord"));
            }
            
            //TAG COVERS FIRST BYTE OF FULL WORD
            else if(tagStartByteAdd > channelStartByteAdd 
                    && tagStartByteAdd <= channelEndByteAdd)
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordHead"));
            }
            
            //TAG COVERS MIDDLE OF FULL WORD
            else if(tagStartByteAdd < channelStartByteAdd && tagAddressDetails.Value.EndByteAddress > channelEndByteAdd)
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("MiddleOfTag"));
            }
            
            //TAG COVERS FOOT PART OF WORD
            else if (tagStartByteAdd < channelStartByteAdd && tagAddressDetails.Value.EndByteAddress >= channelStartByteAdd)
            {
                // The foot part gets an empty name, so the tag name appears only on the row where
                // the tag begins.
                AddUdtAdapters(subColumnName, gridRow, string.Empty,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot"));
            }
        }

        /// <summary>
        /// Full coverage is decided on StartAddress, not on the byte addresses, so the byte range
        /// is compared only when the start addresses differ. The branches mirror the word case. One
        /// extra last branch applies when the tag ends exactly at the channel's EndAddress.
        /// </summary>
        internal static void AddDwordAdaptersForAnalogModule(AddressDetails? tagAddressDetails,
            AddressDetails? channelAddressDetails, 
            string tagName, 
            ITagRowItem gridRow,
            string subColumnName)
        {
            //TAG COVERS FULLY ANALOG CHANNEL
            if (tagAddressDetails.Value.StartAddress == channelAddressDetails.Value.StartAddress)
            {
                AddUdtAdapters(subColumnName, gridRow, tagName,
                    tagAddressDetails.Value.LogicalAddress, 
                    TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteHeadSelectedUn"));
            }
            else
            {
                int tagStartByteAdd = tagAddressDetails.Value.StartByteAddress;
                int channelStartByteAdd = channelAddressDetails.Value.StartByteAddress;
                int channelEndByteAdd = channelAddressDetails.Value.EndByteAddress;
                
                //TAG COVERS HEAD PART OF WORD
                if (tagStartByteAdd > channelStartByteAdd && tagStartByteAdd <= channelEndByteAdd)
                {
                    AddUdtAdapters(subColumnName, gridRow, tagName,
                        tagAddressDetails.Value.LogicalAddress, 
                        TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordHead"));
                }
                
                //TAG COVERS MIDDLE OF WORD
                else if (tagStartByteAdd < channelStartByteAdd && tagAddressDetails.Value.EndByteAddress > channelEndByteAdd)
                {
                    AddUdtAdapters(subColumnName, gridRow, tagName,
                        tagAddressDetails.Value.LogicalAddress, 
                        TagIconCache.GetUdtTagIcon("MiddleOfTag"));
                }
                
                //TAG COVERS FOOT PART OF WORD
                else if (tagAddressDetails.Value.EndByteAddress >= channelStartByteAdd && tagAddressDetails.Value.EndByteAddress < channelEndByteAdd)
                {
                    AddUdtAdapters(subColumnName, gridRow, string.Empty,
                        tagAddressDetails.Value.LogicalAddress, 
                        TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteInWordFoot"));
                }
                
                //TAG COVERS FOOT PART OF WORD COVERS FULL CHANNEL
                else if (channelAddressDetails.Value.EndAddress == tagAddressDetails.Value.EndAddress)
                {
                    AddUdtAdapters(subColumnName, gridRow, string.Empty,
                        tagAddressDetails.Value.LogicalAddress, 
                        TagIconCache.GetUdtTagIcon("ICO_IECPL_AListByteFootSelectedUn"));
                }
            }
        }

        /// <summary>
        /// True when the tag begins before the channel and ends inside it, short of its end.
        /// Example: tag 8 to 10 against channel 10 to 11.
        /// </summary>
        internal static bool IsArrayCoversPartiallyWordFoot(float tagStartAddress, 
            float channelStartAddress, 
            float tagEndAddress, 
            float channelEndAddress)
        {
            return (tagStartAddress < channelStartAddress) && (tagEndAddress >= channelStartAddress) && (tagEndAddress < channelEndAddress);
        }

        /// <summary>
        /// The parameter order differs from the sibling predicates: channel end comes before tag
        /// end. True when the tag starts inside the channel, after its start, and runs past its
        /// end.
        /// </summary>
        internal static bool IsArrayCoversPartiallyWordHead(float tagStartAddress,
            float channelStartAddress,
            float channelEndAddress, 
            float tagEndAddress)
        {
            return (tagStartAddress > channelStartAddress) && (tagStartAddress <= channelEndAddress) && (tagEndAddress > channelEndAddress);
        }
        
        /// <summary>
        /// True when the tag begins before the channel and ends exactly at the channel's end, for
        /// example tag 8 to 11 against channel 10 to 11.
        /// </summary>
        internal static bool IsArrayFootCoversFullChannel(float tagStartAddress,
            float channelStartAddress,
            float tagEndAddress,
            float channelEndAddress)
        {
            return (tagStartAddress < channelStartAddress) && (tagEndAddress == channelEndAddress);
        }

        /// <summary>
        /// True only when the channel lies strictly inside the tag on both sides.
        /// </summary>
        internal static bool IsMiddleOfTag(float tagStartAddress,
            float channelStartAddress,
            float tagEndAddress,
            float channelEndAddress)
        {
            return (tagStartAddress < channelStartAddress) && (tagEndAddress > channelEndAddress);
        }
        
        /// <summary>
        /// True when the tag starts with the channel and goes past its end.
        /// </summary>
        internal static bool IsArrayHeadCoversFullChannel(float tagStartAddress,
            float channelStartAddress,
            float tagEndAddress, 
            float channelEndAddress)
        {
            return (tagStartAddress == channelStartAddress) && (tagEndAddress > channelEndAddress);
        }
        
        /// <summary>
        /// Inclusive containment: the tag lies within the channel, and equal bounds also count.
        /// </summary>
        internal static bool IsArrayCoversFullyWord(float tagStartAddress,
            float channelStartAddress,
            float tagEndAddress,
            float channelEndAddress)
        {
            return (tagStartAddress >= channelStartAddress) && (tagEndAddress <= channelEndAddress);
        }
        
        /// <summary>
        /// The non-null tag details' start byte is compared with the channel's end byte, and the
        /// end addresses must also match. So the tag lies wholly in the channel's last byte.
        /// </summary>
        internal static bool IsArrayCoversSecondByteInWord(AddressDetails? tagAddressDetails, 
            int channelEndByteAddress, 
            float tagEndAddress,
            float channelEndAddress)
        {
            return (tagAddressDetails.Value.StartByteAddress == channelEndByteAddress) &&
                   (tagEndAddress == channelEndAddress);
        }
        
        /// <summary>
        /// True when the tag starts with the channel and stays in one byte up to bit 7, which means
        /// it fills that first byte to its end.
        /// </summary>
        internal static bool IsArrayCoversFirstByteInWord(AddressDetails? tagAddressDetails, 
            float tagStartAddress,
            float channelStartAddress)
        {
            return (tagStartAddress == channelStartAddress) &&
                   (tagAddressDetails.Value.StartByteAddress == tagAddressDetails.Value.EndByteAddress) && 
                   (tagAddressDetails.Value.EndBitAddress == 7);
        }
        
        /// <summary>
        /// Rows whose PropertyContainer is not a TagPropertyContainer are left unchanged. The name
        /// adapter is added first, then the icon and address adapters, all keyed from the same
        /// column name.
        /// </summary>
        internal static void AddUdtAdapters(string dynamicColumnName, ITagRowItem row, string tagName, 
            string tagAddress, object tagIcon)
        {
            TagPropertyContainer dynamicContainer = row.PropertyContainer as TagPropertyContainer;
            if (dynamicContainer == null)
            {
                return;
            }
            AddTagNameAdapter(dynamicColumnName, dynamicContainer, tagName);
            AddTagIconAndAddressAdapters(dynamicColumnName, tagIcon, tagAddress, dynamicContainer);
        }
        
        /// <summary>
        /// Overload for rows; it does nothing unless the row's container is a TagPropertyContainer.
        /// </summary>
        internal static void AddTagNameAdapter(string dynamicColumnName, ITagRowItem row, string tagName)
        {
            TagPropertyContainer dynamicContainer = row.PropertyContainer as TagPropertyContainer;
            if (dynamicContainer == null)
            {
                return;
            }

            AddTagNameAdapter(dynamicColumnName, dynamicContainer, tagName);
        }
        
        /// <summary>
        /// An existing property with this column name leaves the container as it is, so the first
        /// name added stays. New name adapters are marked read-only.
        /// </summary>
        internal static void AddTagNameAdapter(string dynamicColumnName, TagPropertyContainer tagContainer, string tagName)
        {
            if (tagContainer.Properties.Contains(dynamicColumnName))
            {
                return;
            }

            TagPropertyAdapter tagNameAdapter = new TagPropertyAdapter(dynamicColumnName, tagName);
            tagNameAdapter.ReadOnly = true;
            tagContainer.AddPropertyAdapter(tagNameAdapter);
        }
        
        /// <summary>
        /// False when the tag offers no IStructureItem service or no data type; the
        /// null-conditional compare treats a missing type as not a struct.
        /// </summary>
        internal static bool IsStruct(IBLTag blTag)
        {
            IStructureItem structItem = blTag.AccessService<IStructureItem>();
            if (structItem != null)
            {
                IDataType dataType = structItem.DataType;
                if (dataType?.IsStruct == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the data-type property by its full name. The result is null when there is no
        /// container, or when the value is not an IErrorInfo.
        /// </summary>
        internal static IErrorInfo GetDataTypeErrorInfo(IBLTag blTag)
        {
            IPropertyContainer tagPropertyContainer = blTag.GetService<IPropertyContainer>();
            if (tagPropertyContainer == null)
            {
                return null;
            }
            return tagPropertyContainer["Siemens.Automation.DomainServices.IBLTag.DataType"] as IErrorInfo;
        }
        
        /// <summary>
        /// The dictionary keys are grid column names. Keys with no matching column are skipped, and
        /// within a column only cells that have an editor get the error info.
        /// </summary>
        internal static void ShowUdtErrorInfos(IDictionary<string, IErrorInfo> udtErrorInfos, IGrid grid)
        {
            foreach (KeyValuePair<string, IErrorInfo> udtErrorInfo in udtErrorInfos)
            {
                int gridColumnIdx = grid.Body.Columns.IndexOf(udtErrorInfo.Key);
                if (gridColumnIdx != -1)
                {
                    IEnumerable<Cell> cells = grid.Body.Columns[udtErrorInfo.Key].ContainedCells.Where(cell => cell.Editor != null);
                    foreach (Cell cell in cells)
                    {
                        cell.Editor.ErrorInfo = udtErrorInfo.Value;
                    }
                }
            }
        }
        
    }
}
