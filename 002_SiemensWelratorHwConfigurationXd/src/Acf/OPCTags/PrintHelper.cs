/*
 * Builds the printed description of an OPC server's tag configuration. For each CPU that the
 * server targets, it adds a CPU section with a tag folder and a data block folder, and fills them
 * with configured tags only when symbol storage is set to "configure". GetConfiguredTags loads the
 * linked tags, the linked connections and the per-tag settings blob into shared fields, and it
 * must run before any print method reads those fields. A root tag becomes one section of
 * properties, while a data block member becomes a nested chain of sections that follows its
 * structure path. Other helpers check data type support and optimized S7 connections, and pick a
 * default S7 connection name.
 */
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Application;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;
using Siemens.Welrator.HwConfiguration.Connections.Block.Base;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Holds one OPC server and the tag data last loaded from it, so the print methods share state
    /// through the member fields instead of through parameters.
    /// </summary>
    class PrintHelper
    {
        #region constants

        /// <summary>
        /// PrintTagDetails compares the store-symbol argument against this value and the next one;
        /// only the "configure" value leads to tag details being printed.
        /// </summary>
        const string c_S7StoreSymbolAll = "all";
        const string c_S7StoreSymbolConfigure = "configure";
        const string c_S7ConnectionPoint = "S7ConnectionPoint";
        const string c_Cpu1500 = "S71500";
        const string c_Cpu1200 = "S71200";
        const string c_TimerDataType = "Timer";
        const string c_CounterDataType = "Counter";
        const String c_S7OptConnection = "ConnOpcS7OptConnection";
        /// <summary>
        /// Used only when the server has no PcOpcListOfSupportedDataTypes attribute; it is split on
        /// commas in the constructor, so it must not contain spaces.
        /// </summary>
        const string c_DefaultSupportedDataTypeList = "1,2,3,4,5,6,7,8,9,10,11,12,14,16,17,19,21,23,25,26,27,28,29,32,37";
        const string c_Error_RetrivedTagData = "Cannot print details due to error in retrived tag data";
        const string c_Error_AddPrintSection = "Cannot add print section";

        const String c_ID_AccessRightProperty = "PcOpcTagAccess";
        const String c_ID_AddressProperty = "PcOpcTagAddress";
        const String c_ID_ConnectionProperty = "PcOpcTagConnection";
        const String c_ID_CPUNameProperty = "PcOpcCPUProperty";
        const String c_ID_DataTypeProperty = "PcOpcTagDataType";
        const String c_ID_VisibleProperty = "PcOpcTagVisible";
        const String c_ID_EuHiProperty = "PcOpcTagEuHi";
        const String c_ID_EuLoProperty = "PcOpcTagEuLo";
        const String c_ID_HdaProperty = "HistoricalDataActivated";

        /// <summary>
        /// The CPU section id is this prefix followed by the CPU name, so each CPU gets its own
        /// section id; the tag and DB folder ids are used unchanged under each CPU section.
        /// </summary>
        const String c_ID_CPUPrintSection = "PcOpcCPUPrintingSection";
        const String c_ID_DBFolderPrintSection = "PcOpcDBPrintingSection";
        const String c_ID_TagFolderPrintSection = "PcOpcTagPrintingSection";
        #endregion

        #region private member fields

        IConfigBase m_OpcServer;
        /// <summary>
        /// Replaced in the constructor by the split attribute string, so the initial empty list is
        /// never consulted; entries are matched as exact strings against data type ids.
        /// </summary>
        IList<string> m_SupportedDataTypes = new List<string>();
        /// <summary>
        /// Data type ids for which isTagSupportedByOpcServer also requires an optimized S7
        /// connection to the PLC.
        /// </summary>
        IList<string> m_DatatypesRequiringOptS7Conn = new List<string>
        {
            "48", //S7_STRING
            "49", //S7_WSTRING
            "50", //S7_SFC_REF_2
            "51", //S7_CASE_REF_2 
            "52", //S7_COUNTER_REF_NATIVE_PAETE_2 
            "53", //S7_TIMER_REF_NATIVE_PAETE_2 
            "54", //S7_CHANNEL_REF_2
            "55", //S7_BLOCK_ANY_REF_2
            "64", //S7_POINTER_2
            "65", //S7_ANY_POINTER_2
            "66", //S7_ARRAY_POINTER_2
            "67"  //S7_REF_DB
        };

        DlcVersion m_VersionNo;
        /// <summary>
        /// The next three fields start as null and are set only when the settings blob exists,
        /// which is why PrintTagDetails checks all three for null before printing.
        /// </summary>
        IList<ICoreObject> m_ListOfTags;
        /// <summary>
        /// Its order matters: NewOpcTagSettings.IndexOfConnection is used as a position in this
        /// list.
        /// </summary>
        IList<ICoreObject> m_ListOfConnections;
        /// <summary>
        /// Keyed by the tag's core object from m_ListOfTags; one tag can carry several settings
        /// entries, for example a root entry and entries for individual data block members.
        /// </summary>
        Dictionary<ICoreObject, List<NewOpcTagSettings>> m_TagSettingsDictionary;
        /// <summary>
        /// True when the server's PcOpcHistoricalDataVersion attribute is 1 or higher; a missing
        /// attribute reads as 0, which gives false.
        /// </summary>
        bool m_historicalDataSupported = false;

        #endregion


        #region Properties

        public bool IsHdaSupported
        {
            get
            {
                return m_historicalDataSupported;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Reads both server attributes once, so later changes to the server are not seen by an
        /// existing instance.
        /// </summary>
        internal PrintHelper(IConfigBase opcServer)
        {
            m_OpcServer = opcServer;

            // Example: an attribute value of "1,2,3" gives the entries "1", "2" and "3"; a value
            // of "1, 2" would keep the space in " 2", and " 2" would then never match the id "2".
            m_SupportedDataTypes = m_OpcServer.AttributeAccess.GetAnyAttribute<String>("PcOpcListOfSupportedDataTypes", new AttributeAccessCode(), c_DefaultSupportedDataTypeList).ToString().Split(',');
            m_historicalDataSupported = m_OpcServer.AttributeAccess.GetAnyAttribute<uint>("PcOpcHistoricalDataVersion", new AttributeAccessCode(), 0) >= 1;
        }

        #endregion


        #region public methods

        /// <summary>
        /// Always adds the CPU name property and empty tag and DB folder sections for every CPU
        /// target, even when no tag details follow; the settings are reloaded for each CPU before
        /// that CPU's details are printed.
        /// </summary>
        internal void PrintTagDetails(IPrintingSection mainPrintSection, IActionDataPrintItem item, string storeSymbolAttrib)
        {
            IEnumerable plcConfigBaseList = UtilityClass.GetTargetCpus(m_OpcServer); // Get configured PLCs connected to the OPC server

            foreach (IConfigObject plcConfigBase in plcConfigBaseList)
            {
                // Targets that are not CPUs are skipped completely, so they get no section at all.
                if (DeviceItemType.IsCpu(plcConfigBase))
                {
                    string cpuNameValue = AttributeUtilities.GetName(plcConfigBase);

                    String sectionId = c_ID_CPUPrintSection + cpuNameValue;
                    IPrintingSection cpuPrintSection = mainPrintSection.GetSubSection(c_ID_CPUPrintSection);
                    if (cpuPrintSection == null)
                    {
                        // The sub-section is reused when the lookup finds it; otherwise a new one
                        // is created with the id that includes the CPU name.
                        cpuPrintSection = mainPrintSection.AddSubSection(sectionId, Resource.Text_CPUPrintSection, 3, PrintingSectionStyle.Standard, Int32.MaxValue, item);
                    }

                    cpuPrintSection.AddProperty(c_ID_CPUNameProperty, Resource.Text_CPUNameProperty, cpuNameValue, "", 1, false, Int32.MaxValue, item);

                    IPrintingSection tagPrintSection = cpuPrintSection.GetSubSection(c_ID_TagFolderPrintSection);
                    if (tagPrintSection == null)
                    {
                        tagPrintSection = cpuPrintSection.AddSubSection(c_ID_TagFolderPrintSection, Resource.Text_TagFolderPrintSection, 4, PrintingSectionStyle.Standard, Int32.MaxValue, item);
                    }

                    IPrintingSection dbPrintSection = cpuPrintSection.GetSubSection(c_ID_DBFolderPrintSection);
                    if (dbPrintSection == null)
                    {
                        dbPrintSection = cpuPrintSection.AddSubSection(c_ID_DBFolderPrintSection, Resource.Text_DBFolderPrintSection, 4, PrintingSectionStyle.Standard, Int32.MaxValue, item);
                    }

                    // Any other value, including "all", leaves the folders without tag entries.
                    if (storeSymbolAttrib != c_S7StoreSymbolAll && storeSymbolAttrib == c_S7StoreSymbolConfigure)  // OPC server configured not to store PLC Block symbols, print only configured tags
                    {
                        GetConfiguredTags();

                        if (m_ListOfTags != null && m_ListOfConnections != null && m_TagSettingsDictionary != null)
                        {
                            // Passes the CPU's inner config object, which PrintConfiguredDetails
                            // uses to find this CPU's own PLC tags.
                            PrintConfiguredDetails(tagPrintSection, dbPrintSection, item, plcConfigBase.ConfigObject);
                        }
                    }
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Prints only those tags linked to the OPC server that also belong to this CPU, sending
        /// each settings entry either to the root-tag path or to the data block member path.
        /// </summary>
        private void PrintConfiguredDetails(IPrintingSection tagPrintSection, IPrintingSection dbPrintSection, IActionDataPrintItem item, IConfigBase cpuConfBase)
        {
            // The list is searched with Contains once for every linked tag, which keeps linked
            // tags of other CPUs out of this CPU's sections.
            IList temp = GeneralUtilities.GetTagService(cpuConfBase).FindControllerTargetTags(cpuConfBase.CoreObject).ToList(); //get all tags of type PLC Tag
            // When the CPU is not ASOM based, every accessibility check below is short-circuited
            // and the tag is printed without being checked.
            bool ifAsomBased = GeneralUtilities.IsAsomBased(cpuConfBase.CoreObject);
            foreach (ICoreObject cpCoreObject in m_ListOfTags)
            {
                if (cpCoreObject != null)
                {
                    IBLTag tag = ((System.IServiceProvider)cpCoreObject).GetService(typeof(IBLTag)) as IBLTag;
                    List<NewOpcTagSettings> settingsList;
                    if (tag != null
                        && temp.Contains(tag))
                    {
                        if (m_TagSettingsDictionary.TryGetValue(cpCoreObject, out settingsList))
                        {
                            foreach (NewOpcTagSettings tagSettings in settingsList)
                            {
                                // Settings whose identifier compares equal to a new one-byte array
                                // are printed as the tag itself; any other identifier names a
                                // member inside the tag's data block.
                                if (GeneralUtilities.CoidCompare(tagSettings.CommonObjectIdentifier, new byte[1]))
                                {
                                    // The implementation type name is what separates a whole data
                                    // block from a plain PLC tag, and it decides which folder the
                                    // entry goes into.
                                    if (cpCoreObject.GetType().Name == "DataBlockDataImplementation")
                                    { // Corresponds to a tag mapped to a datablock
                                        if (!ifAsomBased || GeneralUtilities.IsDataBlockAccessibleOpc(cpCoreObject))
                                        {
                                            PrintConfiguredRootTags(tag, dbPrintSection, item, tagSettings);
                                        }
                                    }
                                    else
                                    { // Corresponds to normal tag                                    
                                        if (!ifAsomBased || new StructureItemWrapper(cpCoreObject).IsHmiAccessible())
                                        {
                                            PrintConfiguredRootTags(tag, tagPrintSection, item, tagSettings);
                                        }
                                    }
                                }
                                else
                                { // Corresponds to datablock Member. Check if the datablock is accessible from OPC
                                    byte[] dbMemberIdentifier = tagSettings.CommonObjectIdentifier;

                                    ICoreObject parentTagObject = ((IBusinessLogicObject)tag).CoreObject;

                                    if (!ifAsomBased || GeneralUtilities.IsDataBlockAccessibleOpc(parentTagObject))
                                    {
                                        StructureItemWrapper parentTag = new StructureItemWrapper(parentTagObject);
                                        StructureItemWrapper item1 = null;
                                        // Searches the block's structure for the member whose
                                        // relative id matches the settings; when nothing matches,
                                        // item1 stays null and the entry is dropped.
                                        GetConfiguredDbMember(parentTagObject, parentTag, dbMemberIdentifier, ref item1); // Get the obj the tagId corresponds from tag in database

                                        if (item1 != null) //tag has been confiugured
                                        {
                                            PrintDbMemberTagHierarchy(tag, dbPrintSection, item, tagSettings);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Creates the tag's section, or reuses it when one with the same name already exists, and
        /// then adds up to eight numbered properties. This happens only when the indexed connection
        /// exists and has core attributes.
        /// </summary>
        private void PrintConfiguredRootTags(IBLTag tag, IPrintingSection tagPrintSection, IActionDataPrintItem item, NewOpcTagSettings settings)
        {
            string tagName = tag.Name;

            IPrintingSection printingSection = tagPrintSection.GetSubSection(tagName);
            if (printingSection == null)
            {
                printingSection = tagPrintSection.AddSubSection(tagName, tagName, 5, PrintingSectionStyle.Standard, Int32.MaxValue, item);
            }

            int index = settings.IndexOfConnection;

            // IndexOfConnection comes from the deserialized blob and is used directly as a
            // position in the connection list loaded by GetConfiguredTags.
            ICoreObject cpCoreObject = m_ListOfConnections[index];
            if (cpCoreObject != null)
            {
                ICoreAttributes conAttribs = cpCoreObject.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;

                if (conAttribs != null)
                {
                    string logicalAddress = string.Empty;
                    // Some tags do not support a logical address, and for those the address row is
                    // printed empty instead of stopping the print.
                    try
                    {
                        logicalAddress = tag.LogicalAddress;
                    }
                    catch (AttributeNotSupportedException)
                    {
                        logicalAddress = string.Empty;
                    }

                    // The numbers 1 to 8 are the positions of the rows within the tag's section,
                    // in the order access, address, connection, data type, EU low, EU high,
                    // visible and HDA.
                    printingSection.AddProperty(c_ID_AccessRightProperty, Resource.Text_AccessRightProperty, settings.TagAccessRights.ToString(), "", 1, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_AddressProperty, Resource.Text_AddressProperty, logicalAddress, "", 2, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_ConnectionProperty, Resource.Text_ConnectionProperty, conAttribs.Name, "", 3, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_DataTypeProperty, Resource.Text_DataTypeProperty, tag.DataTypeName, "", 4, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_EuLoProperty, Resource.Text_EuLoProperty, settings.EuLo.ToString(), "", 5, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_EuHiProperty, Resource.Text_EuHiProperty, settings.EuHi.ToString(), "", 6, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_VisibleProperty, Resource.Text_VisibleProperty, settings.Visible.ToString(), "", 7, false, Int32.MaxValue, item);
                    if (IsHdaSupported) // this check is needed if 'Historical Data Access' sub node was added after the OPC servers were created
                    {
                        printingSection.AddProperty(c_ID_HdaProperty, Resource.Text_HdaProperty, settings.HdaActivated.ToString(), "", 8, false, Int32.MaxValue, item);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a section chain under the block's section that follows the member's path, for
        /// example Block &gt; A &gt; B, and prints the member's properties in its parent's section.
        /// The caller has already checked that the member exists.
        /// </summary>
        private void PrintDbMemberTagHierarchy(IBLTag tag, IPrintingSection tagPrintSection, IActionDataPrintItem item, NewOpcTagSettings settings)
        {
            /* Construct and print DB member hierarchy */
            //Create root print section for tag
            string tagName = tag.Name;
            IPrintingSection printingSection = tagPrintSection.GetSubSection(tagName);
            if (printingSection == null)
            {
                printingSection = tagPrintSection.AddSubSection(tagName, tagName, 5, PrintingSectionStyle.Standard, Int32.MaxValue, item);
            }
            // From here on, tagPrintSection points to the innermost section built so far, and each
            // loop step moves it one level down.
            tagPrintSection = printingSection;

            //Create further print sections for individual tags in DB from root tag
            byte[] dbMemberIdentifier = settings.CommonObjectIdentifier;

            ICoreObject parentTagObject = ((IBusinessLogicObject)tag).CoreObject;
            StructureItemWrapper parentTag = new StructureItemWrapper(parentTagObject);
            StructureItemWrapper item1 = null;
            GetConfiguredDbMember(parentTagObject, parentTag, dbMemberIdentifier, ref item1); // Get the obj the tagId corresponds from tag in database

            List<StructureItemWrapper> superParents = new List<StructureItemWrapper>();
            superParents.Add(item1);

            // A member that is not OPC accessible prints nothing, but the block section created
            // above stays in place.
            if (!item1.IsOpcAccessible())
            {
                // if the object itself is not accessible, we don't try to find any parents, we don't print the tag at all
                return;
            }

            // Collects the ancestors except the topmost one, whose Parent is null; the section for
            // the block itself comes from tag.Name instead.
            StructureItemWrapper temp = item1.Parent;
            while (temp != null)
            {
                if (temp.Parent != null)
                {
                    superParents.Add(temp);
                }
                temp = temp.Parent;
            }

            // After the reverse, the outermost ancestor comes first and the member comes last.
            // Example: with root > A > B, where B is the member, the list [B, A] becomes [A, B].
            superParents.Reverse();

            //To check Arrays
            Regex regex = new Regex(@"\[\d*\]");

            foreach (StructureItemWrapper superParent in superParents)
            {
                // The member's own section is created inside its parent's section; the step that
                // follows only finds that same section again, because the member is always last.
                if (superParent.Equals(item1))
                {
                    PrintConfiguredDbMemberTag(item1, tagPrintSection, item, settings);
                }
                tagName = superParent.Name;
                if (!regex.IsMatch(tagName))
                {
                    printingSection = tagPrintSection.GetSubSection(tagName);
                    if (printingSection == null)
                    {
                        printingSection = tagPrintSection.AddSubSection(tagName, tagName, 5, PrintingSectionStyle.Standard, Int32.MaxValue, item);
                    }
                    tagPrintSection = printingSection;
                }
            }

        }

        /// <summary>
        /// Searches the structure depth first and passes any match out through returnValue. It
        /// descends only into structs and arrays, and only while nothing has been found yet; a
        /// direct match among the children returns at once.
        /// </summary>
        private void GetConfiguredDbMember(ICoreObject parentCoreObject, StructureItemWrapper parent, byte[] dbMemberIdentifier, ref StructureItemWrapper returnValue)
        {
            foreach (StructureItemWrapper child in parent.Children)
            {
                // Ids are taken relative to the block's core object, so the identifier stored in
                // the settings must be relative to the same block.
                if (GeneralUtilities.CoidCompare(child.GetRelativeCommonObjectIdStrong(parentCoreObject), (dbMemberIdentifier)))
                {
                    returnValue = child;
                    return;
                }
                else
                {
                    if (child.IsStruct || child.IsArray)
                    {
                        if (returnValue == null)
                        {
                            GetConfiguredDbMember(parentCoreObject, child, dbMemberIdentifier, ref returnValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rows as PrintConfiguredRootTags, but the address comes from the member's generic
        /// address string and the type from its TagDataType. This means a member address never
        /// raises the exception that the root path catches.
        /// </summary>
        void PrintConfiguredDbMemberTag(StructureItemWrapper tag, IPrintingSection tagPrintSection, IActionDataPrintItem item, NewOpcTagSettings settings)
        {
            string tagName = tag.Name;

            IPrintingSection printingSection = tagPrintSection.GetSubSection(tagName);
            if (printingSection == null)
            {
                printingSection = tagPrintSection.AddSubSection(tagName, tagName, 5, PrintingSectionStyle.Standard, Int32.MaxValue, item);
            }

            int index = settings.IndexOfConnection;

            ICoreObject cpCoreObject = m_ListOfConnections[index];
            if (cpCoreObject != null)
            {
                ICoreAttributes conAttribs = cpCoreObject.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;

                if (conAttribs != null)
                {
                    printingSection.AddProperty(c_ID_AccessRightProperty, Resource.Text_AccessRightProperty, settings.TagAccessRights.ToString(), "", 1, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_AddressProperty, Resource.Text_AddressProperty, tag.GetGenericAddressString(), "", 2, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_ConnectionProperty, Resource.Text_ConnectionProperty, conAttribs.Name, "", 3, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_DataTypeProperty, Resource.Text_DataTypeProperty, tag.TagDataType, "", 4, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_EuLoProperty, Resource.Text_EuLoProperty, settings.EuLo.ToString(), "", 5, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_EuHiProperty, Resource.Text_EuHiProperty, settings.EuHi.ToString(), "", 6, false, Int32.MaxValue, item);
                    printingSection.AddProperty(c_ID_VisibleProperty, Resource.Text_VisibleProperty, settings.Visible.ToString(), "", 7, false, Int32.MaxValue, item);
                    if (IsHdaSupported) // this check is needed if 'Historical Data Access' sub node was added after the OPC servers were created
                    {
                        printingSection.AddProperty(c_ID_HdaProperty, Resource.Text_HdaProperty, settings.HdaActivated.ToString(), "", 8, false, Int32.MaxValue, item);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the three shared tag fields from the server only when the PcOpcTagSettingData blob
        /// exists. Without the blob, the fields keep their earlier values, which are null on the
        /// first call.
        /// </summary>
        private void GetConfiguredTags()
        {
            // Load Table
            AttributeAccessCode tableCode = new AttributeAccessCode();
            CoreBlob blob = ((IConfigObject)((IConfigObject)m_OpcServer).ConfigObject).AttributeAccess.GetAnyAttribute<CoreBlob>("PcOpcTagSettingData", tableCode, null);
            if (blob != null)
            {
                RelationId tagId = (RelationId)ConfigNonProgrammableTargetData.AccessedTags;
                RelationId connectionsId = (RelationId)ConfigNonProgrammableTargetData.AccessedConnectionPoints;
                // Deserialization happens inside the using block because it receives the linked
                // tag collection, which is disposed when the block ends.
                using (ICoreObjectCollection linkedTags = m_OpcServer.CoreObject.GetLinkedObjects(tagId))
                {
                    // A new list is built on every call, so settings printed for one CPU never add
                    // up across calls.
                    m_ListOfTags = new List<ICoreObject>();
                    foreach (ICoreObject tag in linkedTags)
                    {
                        m_ListOfTags.Add(tag);
                    }
                    m_ListOfConnections = UtilityClass.GetLinkedObjectList(m_OpcServer.CoreObject, connectionsId, (GetLinkedObjectsFlags)32);

                    BlobDataHandler serializer = new BlobDataHandler();
                    // Matches the blob's entries to the linked tags and returns them keyed by tag;
                    // the blob's version number is stored in m_VersionNo.
                    m_TagSettingsDictionary = serializer.DeserializeTagSettingsBlob(blob, linkedTags, out m_VersionNo);
                }
            }
        }


        /// <summary> 
        /// Returns the name of the first connection configured in the CPU if no connection configured for the OPC server, otherwise the first S7 connection in the OPC server
        /// </summary> 
        private string GetDefaultS7ConnectionName(IConfigBase plcConfObject)
        {
            // Throws when no PLC is given, and also throws when the connection service cannot be
            // loaded or does not implement IConnService.
            if (plcConfObject == null)
            {
                throw new ArgumentNullException("plcConfObject");
            }

            string defaultConnection = "";
            IConnService connService = m_OpcServer.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Connections.Block.Base.ConnectionService") as IConnService;

            if (connService == null)
            {
                throw new InvalidCastException("connService");
            }

            // If the S7ConnectionPoint type cannot be resolved, no module is searched and the
            // method returns an empty string.
            IConfigObjectTypeInfo connTypeInfo = connService.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(c_S7ConnectionPoint, new DlcVersion(-1, -1, -1, -1));

            IList<string> connList = new List<string>();
            IEnumerable modules = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetDevice(m_OpcServer));
            foreach (IConfigBase module in modules)
            {
                if (DeviceItemType.IsCp(module) && connTypeInfo != null)
                {
                    GetTargetConnections(plcConfObject, connTypeInfo, module, connService, ref connList);
                }
            }

            if (connList.Count > 0)
            {
                // Sorting is ordinal on the names. Example: "Conn_10" comes before "Conn_2"
                // because the character '1' sorts before '2', so "Conn_10" is returned.
                ArrayList.Adapter((IList)connList).Sort(new ToStringComparer());
                defaultConnection = connList[0];
            }
            return defaultConnection;
        }


        /// <summary> 
        /// Given the module, establishes remote connection associated and populates first connection name in connlist
        /// </summary> 
        private void GetTargetConnections(IConfigBase plcConfObject, IConfigObjectTypeInfo connTypeInfo, IConfigBase module, IConnService connService, ref IList<string> connList)
        {
            // Only connections that run from the OPC server, as the local end, to the given PLC,
            // as the remote end, are kept; the PLC is matched by reference.
            IEnumerable connections = connService.ConnLinkModel.GetConnsFromCp(module, connTypeInfo);
            foreach (IConfigBase connection in connections)
            {
                IConfigBase localTarget = connService.ConnLinkModel.GetLocalTarget(connection);
                IConfigBase remoteTarget = connService.ConnLinkModel.GetRemoteTarget(connection);
                if (Subtype.IsOpcServer(localTarget)
                    && plcConfObject == remoteTarget)
                {
                    AttributeAccessCode attrCode = new AttributeAccessCode();
                    // A connection without a ConnNameVirtual attribute adds an empty string, which
                    // would sort first in GetDefaultS7ConnectionName.
                    connList.Add(connection.AttributeAccess.GetAnyAttribute<string>("ConnNameVirtual", attrCode, string.Empty));
                }
            }
        }

        /// <summary>
        /// Accepts either a PLC tag or a structure item. It returns true when the data type or the
        /// server is unknown, and false for any other object type or for a type that is not in the
        /// supported list.
        /// </summary>
        private bool isTagSupportedByOpcServer(object tag, ICoreObject plcCoreObject)
        {
            IBLTag blLoad = tag as IBLTag;
            if (blLoad != null)
            {
                if (blLoad.DataType == null || m_OpcServer == null)
                {
                    return true;
                }
                if (m_SupportedDataTypes.Contains(blLoad.DataType.Id.ToString()))
                {
                    // On S71200 and S71500 scopes, Timer and Counter tags are supported only when
                    // an optimized connection exists, whatever their id.
                    if (blLoad.Scope == c_Cpu1200 || blLoad.Scope == c_Cpu1500)
                    {
                        if (blLoad.DataTypeName == c_TimerDataType || blLoad.DataTypeName == c_CounterDataType)
                        {
                            return CheckForOptimizedConnection(plcCoreObject);
                        }
                    }
                    // Example: the id "48" needs an optimized connection, but the default
                    // supported list does not contain 48, so with that default the tag has already
                    // returned false above.
                    return ((!m_DatatypesRequiringOptS7Conn.Contains(blLoad.DataType.Id.ToString())) || CheckForOptimizedConnection(plcCoreObject));
                }
                return false;
            }
            StructureItemWrapper wrapper = tag as StructureItemWrapper;
            if (wrapper != null)
            {
                if (wrapper.DataType == null || m_OpcServer == null)
                {
                    return true;
                }
                if (m_SupportedDataTypes.Contains(wrapper.GetOperandType(null).ToString()))
                {
                    // An array is judged by the operand type of its first element, because the
                    // element type decides whether an optimized connection is needed.
                    if (wrapper.IsArray)
                    {
                        StructureItemWrapper item = null;
                        foreach (StructureItemWrapper structureItemWrapper in wrapper.Children)
                        {
                            item = structureItemWrapper;
                            break;
                        }
                        if (item != null)
                        {
                            if (m_DatatypesRequiringOptS7Conn.Contains(item.GetOperandType(null).ToString()))
                            {
                                return CheckForOptimizedConnection(plcCoreObject);
                            }
                        }
                    }
                    return ((!m_DatatypesRequiringOptS7Conn.Contains(wrapper.GetOperandType(null).ToString())) || CheckForOptimizedConnection(plcCoreObject));
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the optimized-connection flag of the first S7 connection that runs from the OPC
        /// server to this PLC. If the service, the connection type or a matching connection is
        /// missing, or the attribute cannot be read, the result is false.
        /// </summary>
        private bool CheckForOptimizedConnection(ICoreObject plc)
        {
            IConnService conserv = m_OpcServer.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Connections.Block.Base.ConnectionService") as IConnService;
            if (conserv == null)
            {
                return false;
            }
            DlcVersion dlcVersion = new DlcVersion(-1, -1, -1, -1);
            IConfigObjectTypeInfo connTypeInfo = conserv.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo("S7ConnectionPoint", dlcVersion);
            if (connTypeInfo == null)
            {
                return false;
            }
            IConfigBase connection = null;
            if (m_OpcServer != null)
            {
                IEnumerable modules = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetDevice(m_OpcServer));
                foreach (IConfigBase module in modules)
                {
                    if (DeviceItemType.IsCp(module))
                    {
                        foreach (IConfigBase connectionObject in conserv.ConnLinkModel.GetConnsFromCp(module, connTypeInfo))
                        {
                            if (Subtype.IsOpcServer(conserv.ConnLinkModel.GetLocalTarget(connectionObject)))
                            {
                                connection = conserv.ConnLinkModel.GetRemoteTarget(connectionObject);
                                // The remote end is compared by its inner config object's core
                                // object, because the caller passes the PLC's core object.
                                if ((connection != null) && ((IConfigObject)connection).ConfigObject.CoreObject == plc)
                                {
                                    AttributeAccessCode attrCode = new AttributeAccessCode();
                                    bool connProperty = ((IConfigObject)connectionObject).AttributeAccess.GetAnyAttribute<bool>(c_S7OptConnection, attrCode, false);
                                    // If the attribute could not be read, the default value false
                                    // is not trusted; false is returned through this check.
                                    if (attrCode.IsOkay)
                                    {
                                        return connProperty;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Comparer that compares the string representations of the input objects ordinally.
    /// </summary>
    class ToStringComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Calls ToString on both arguments, so a null argument causes a NullReferenceException.
        /// </summary>
        public int Compare(object x, object y)
        {
            return String.CompareOrdinal(x.ToString(), y.ToString());
        }
    }
}
