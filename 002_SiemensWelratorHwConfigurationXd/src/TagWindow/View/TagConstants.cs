/*
 * Holds the shared names and values that the tag window code looks up by string: column ids,
 * command and event names, resource text keys, service and type names, settings paths, a query,
 * icon names, bit sizes and sentinel numbers. Most members are const, so their values are copied
 * into each caller when that caller is compiled; the few static readonly fields are read at run
 * time instead, so changing one reaches callers without rebuilding them. The class is abstract and
 * holds only static members, so it is never created itself. A small TypeConverter subclass at the
 * end limits standard-value lists to their listed entries.
 */
using System.ComponentModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// Constants used by the tag window.
    /// </summary>
    public abstract class TagConstants
    {
        #region S7-1200 Addresses

        /// <summary>
        /// Address descriptor for %I and %Q
        /// </summary>
        public static readonly string s_AddressDescriptorAddressName = "Address";

        /// <summary>
        /// Address descriptor for %I0.0 , %Q0.0
        /// </summary>
        public static readonly string s_AddressDescriptorBitAddressName = "BitAddress";

        /// <summary>
        /// Address descriptor for %I , %Q
        /// </summary>
        public static readonly string s_AddressDescriptorOperandRangeName = "OperandRange";

        /// <summary>
        /// Address descriptor for %I , %Q
        /// </summary>
        public static readonly string s_AddressDescriptorOperandTypeName = "OperandType";

        /// <summary>
        /// the value is set to -1 only if the address is not present else, the value will be default value (0.0 to 7.7)
        /// </summary>
        public static readonly int s_InvalidBitAddress = -1;

        #endregion

        /// <summary>
        /// Sizes in bits, one bit up to a double word; each step doubles the previous one from the
        /// byte on (8, 16, 32), so a word is two bytes and a double word four.
        /// </summary>
        internal static readonly int s_BitLength = 1;

        internal static readonly int s_ByteLength = 8;

        internal static readonly int s_WordLength = 16;

        internal static readonly int s_DoubleWordLength = 32;

        /// <summary>
        /// Static readonly like the sizes above, so it is read at run time rather than copied into
        /// callers at compile time.
        /// </summary>
        internal static readonly int s_ToolTipOffset = 40;

        /// <summary>
        /// column id for icon column
        /// </summary>
        internal const string s_IconColumnId = "Tag_Icon";

        /// <summary>
        /// UseSystemFlags.Text
        /// </summary>
        internal const string s_UseSystemFlags = "UseSystemFlags";
        /// <summary>
        /// UseClocks.Text
        /// </summary>
        internal const string s_UseClockFlags = "UseClockFlags";

        /// <summary>
        /// The memory flag for cycle and clock memory.
        /// </summary>
        internal const string s_ClockMemory = "ClockMemory";

        /// <summary>
        /// The clock flag
        /// </summary>
        internal const string s_ClockFlags = "ClockFlags_Local";

        /// <summary>
        /// The flags time Byte.
        /// </summary>
        internal const string s_FlagByte = "FlagByte";

        /// <summary>
        /// the list of system flags
        /// </summary>
        internal const string s_SystemFlags = "SystemFlags_Local";

        /// <summary>
        /// Single-character pieces kept as strings, not chars, so they can be joined with other
        /// strings without conversion.
        /// </summary>
        internal const string s_QuotationMark = "\"";

        internal const string s_Underscore = "_";

        internal const string s_LeftParenthesis = "(";

        internal const string s_RightParenthesis = ")";

        /// <summary>
        /// This constant is used to decide this is First tag.Increament
        /// </summary>
        internal const string s_UniqueTag = "Tag_1";

        // string for ToolTip Help
        internal const string c_ToolTipHelpText = "oh-hlp:CTHWC/{0}";

        /// <summary>
        /// Full type name plus member name held as plain text; the compiler does not check it, so
        /// renaming that member elsewhere will not update this string.
        /// </summary>
        internal const string s_TagNamePropertyAdapter = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
        
        /// <summary>
        /// Service identifiers written as fully qualified type names; like the other name strings
        /// here, they must match the registered names exactly, character for character.
        /// </summary>
        internal const string s_PEOnlineServiceID = "Siemens.Automation.DomainServices.OnlineService";

        internal const string s_TagService = "Siemens.Automation.DomainServices.TagService";

        internal const string s_OBManager = "Siemens.Welrator.PlcLanguages.BlockLogic.OBManager";

        internal const string s_CorePersistence = "Siemens.Automation.ObjectFrame.CorePersistence";

        /// <summary>
        /// Another type name held as text; a typo or rename only shows up at run time, when the
        /// lookup by this name fails.
        /// </summary>
        internal const string s_LAddressCoreAccess = "Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Addresses.LAddressCoreAccess";

        /// <summary>
        /// "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.OBConstant"
        /// </summary>
        internal const string s_ObConstant ="Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.OBConstant";
        /// <summary>
        /// Names of capabilities and operations looked up by string; their case must match the
        /// names they are compared against.
        /// </summary>
        internal const string s_SupportsPIP = "SupportsPIP";
        internal const string s_LinkNavigator = "LinkNavigator";
        internal const string s_GetControllerTargetsExt = "GetControllerTargetsExt";
        /// <summary>
        /// Built from three literals that are joined at compile time into one const. The first
        /// piece ends with a space that separates the USING clause from SELECT, while the second
        /// and third meet directly as "))-&gt;SW...", so edits must keep this spacing to keep the
        /// query valid.
        /// </summary>
        internal const string s_ConstantTagsQueryString =
            "USING Siemens.Automation.DomainModel " +
            "SELECT item.OBJECTS FROM OBJECTS(DERIVED(Siemens.Welrator.HwConfiguration.Model.ConfigControllerTargetData))"+
            "->SWObjectsBelongingToMe<Siemens.Automation.DomainModel.WelratorConstantTagData> item  ";

        /// <summary>
        /// Path of a settings entry, with levels separated by slashes.
        /// </summary>
        internal const string s_SettingsIdUICulture = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";

        /// <summary>
        /// Key text used to store or look up tag information by name.
        /// </summary>
        internal const string c_TagInfo = "TagInfo";

        /// <summary>
        /// Font family name held as text; if no font with this exact name is installed, the text
        /// cannot be matched.
        /// </summary>
        internal const string c_SiemensPortalFont="Siemens IxsaLor Basic";

        //Dynamic command events in L-Address ProcessEvent (S7-1500, S7-1200)
        internal const int c_ProcessEventRelationId = 1056860;

        /// <summary>
        /// Name of the command that creates a tag for an L-address, with a prefix that groups it
        /// with the laddr constants.
        /// </summary>
        internal const string s_GenerateTag = "LaddrTag_GenerateTag";

        internal const string s_LaddrOfMastersystem = "LaddrOfMastersystem";

        internal const string s_System1200 = "S71200";

        internal const string s_ReleaseManagementService = "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService";

        /// <summary>
        /// A single pipe character; any text joined with it must not contain a pipe itself, or
        /// splitting on it would produce extra parts.
        /// </summary>
        internal const string s_Separator = "|";

        /// <summary>
        /// Id of the dialog frame opened for IO tag properties.
        /// </summary>
        internal const string s_IoTagDialogFrameId = "Global_Properties_Dialog";
        
        /// <summary>
        /// UdtIcon
        /// </summary>
        internal const string s_UdtIcon = "UdtIcon";

        /// <summary>
        /// Type id of a module, with its name parts separated by dots.
        /// </summary>
        internal const string s_ET200SP_Servermodule = "ET200SP.Special.Servermodule";

        internal const string s_MemoryTypeAddress = "%M";

        internal const string s_InvisibleIORef = "InvisibleIORef";

        /// <summary>
        /// Sentinel below every zero-based index, so a search result of -1 means no matching column
        /// was found.
        /// </summary>
        internal const int c_DynamicColumnNotFound = -1;
        /// <summary>
        /// Full type name of the IO tags access class, held as text.
        /// </summary>
        internal const string s_IoTagsAccess = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Access.IoTagsAccess";

        /// <summary>
        /// Key for the system tag filter setting.
        /// </summary>
        internal const string s_FilterTag = "FilterSystemTags";
        #region Constants related to FilterSystemConstants
        /// <summary>
        /// Filter name, setting path and template id for the system constant filter; the setting
        /// path uses slashes like the culture setting above.
        /// </summary>
        internal const string s_ContantTagFilter = "SystemConstantFilter";
        internal const string c_SettingIdFilter = "Hwcn/SystemConstantsFilterData/FilterSystemConstants";
        internal const string c_TemplateIdFilter = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.FilterTemplate";
        /// <summary>
        /// Text equal to the names of the DisplayMember and ValueMember binding properties, so they
        /// can select which member of a list item is shown and which is used as its value.
        /// </summary>
        internal const string c_DisplayMember = "DisplayMember";
        internal const string c_ValueMember = "ValueMember";
        #endregion Constants related to FilterSystemConstants

        /// <summary>
        /// Hw subslot refrence for proces/diagnostic/hw interrupt/isochronous tags.
        /// </summary>
        internal const string c_HardwareTagHw = "HW";
        /// <summary>
        /// Subslot references for hardware interrupt events and for any kind, alongside HW above.
        /// </summary>
        internal const string c_HardwareTagEventHwint = "EVENT_HWINT";
        internal const string c_HardwareTagAny = "ANY";
        internal const string c_Address = "Address";
        /// <summary>
        /// Attribute name asked for to see whether IO channels are supported.
        /// </summary>
        internal const string c_IsIoChannelSupported = "IoChannelSupported";
        /// <summary>
        /// This constant defines the maximum length of tag name allowed by BL team This is same as in PLC step7 for compiled tags 
        /// </summary>
        internal const int s_MaxBLTagName = 128;

        /// <summary>
        /// Used for byte format in clock address
        /// </summary>
        internal const int s_NumberOfClockBits = 8;

        /// <summary>
        /// User for byte format in system address
        /// </summary>
        internal const int s_NumberOfSystemBits = 4;

        /// <summary>
        /// Indicates hardware id is not referenced
        /// </summary>
        internal const long c_HardwareIdNotAvailable = -1;
        /// <summary>
        /// An additional tag token list may hold at most three parts; the hardware id sits at index
        /// 2, the last slot, so with three parts the indices run 0, 1 and 2 and index 2 stays below
        /// the maximum.
        /// </summary>
        internal const int c_MaxAdditionalTagTokenLength = 3;
        internal const int c_AdditionalTagTokenHwIdIndex = 2;

        /// <summary>
        /// Width of FilterSystemConstsComboBox(S7-1200 /CPU 1511T-1 PN).
        /// </summary>
        internal const int c_FilterSystemConstsComboBoxWidth = 20;

        /// <summary>
        /// Maximum number of structured types in udt
        /// </summary>
        internal const int c_MaxNumberOfStructuredElementsInUdt = 512;
        #region Commands

        /// <summary>
        /// Common command ids for editing tag rows: set a property, copy, paste and delete.
        /// </summary>
        internal const string c_CommonSetProperty = "Common.SetProperty";

        internal const string c_CommonCopy = "Common.Copy";

        internal const string c_CommonPaste = "Common.Paste";

        internal const string c_CommonDelete = "Common.Delete";

        /// <summary>
        /// Names of the autofill command and of its event arguments.
        /// </summary>
        internal const string c_AutofillTags = "AutofillTags";

        internal const string c_AutoFillOutEventArgs = "AutoFillOutEventArgs";

        /// <summary>
        /// Keys under which the property container, edit action and new value are passed with an
        /// edit command.
        /// </summary>
        internal const string s_TagPropertyContainer = "TagPropertyContainer";

        internal const string s_EditAction = "EditAction";

        internal const string s_NewValue = "NewValue";
        
        /// <summary>
        /// Command that makes every column visible again.
        /// </summary>
        internal const string c_ShowAll = "ShowAllColumns";

        /// <summary>
        /// Full dotted id of the copy command on a column header.
        /// </summary>
        internal const string c_ColumnCopy = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemTagView.ColumnHeader.Copy";

        /// <summary>
        /// Constant for grid data copy event
        /// </summary>
        internal const string c_ContextMenuItemsCopy = "ContextMenuItemsCopy";

        /// <summary>
        /// Constant for grid data paste event
        /// </summary>
        internal const string c_ContextMenuItemsPaste = "ContextMenuItemsPaste";

        /// <summary>
        /// Command names for updating a comment, passing a grid row item and a new attribute value,
        /// creating a tag and refreshing the table and grid.
        /// </summary>
        internal const string c_Updatecomment = "UpdateComment";

        internal const string c_GridrowItem = "Gridrowitem";

        internal const string c_NewTagAttributeValue = "NewTagAttributeValue";

        internal const string c_CreateNewTag = "CreateNewTag";

        internal const string c_UpdateTagTable = "UpdateTagTable";
        /// <summary>
        /// Names the grid refresh action among the commands above.
        /// </summary>
        internal const string c_RefreshGridAction = "RefreshGridAction";
        #endregion Commands

        #region IOTags constants

        /// <summary>
        /// Type ids of modules and module families, compared as plain text; each must match the
        /// type id exactly.
        /// </summary>
        internal const string s_IMPB = "IM.PB";
        internal const string s_PM = "PM";
        internal const string s_Pneumatic = "Pneumatic";
        internal const string s_RFID = "RFID";
        internal const string s_SignalBoard = "SignalBoard";
        internal const string s_Integrated = "Integrated";
        internal const string s_PbIntegrated = "PBIntegrated";
        /// <summary>
        /// Interface module ids, each ending in ".IM" (CFU in ".IM.PN").
        /// </summary>
        internal const string s_ET200Eco = "ET200eco.IM";
        internal const string s_ET200L = "ET200L.IM";
        internal const string s_ET200S = "ET200S.IM";
        internal const string s_CFU = "CFU.IM.PN";
        internal const string s_ET200Clean = "ET200clean.IM";
        //DALRILIN Modules 
        internal const string s_SimocodePro = "SimocodePro";
        /// <summary>
        /// Further module and base unit type ids of the same kind as the one above.
        /// </summary>
        internal const string s_SimocodeM = "SimocodeM";
        internal const string s_DSStarterModule = "DSStarter.Module";
        internal const string s_DSStarter3RW5 = "DSStarter3RW5.BaseUnit";
        internal const string s_M200DModule = "M200D.Module";
        /// <summary>
        /// Short ids for invisible IO and for a module kind whose error tag is left out of the IO
        /// tags.
        /// </summary>
        internal const string s_DalrilinInvisibleIO = "InvIO";
        internal const string s_SimocodeProDMFP = "DMFP"; //It is to skip error tag in DMFP module form IO Tags
        /// <summary>
        /// Type ids of a safety relay base unit and of a safety slave, compared as text.
        /// </summary>
        internal const string s_SafetyRelay = "SafetyRelay.BasicUnit";
        internal const string s_ASiSafetyST = "ASi.ASIsafe";
        /// <summary>
        /// Keys for the tag fields shown as grid columns; s_TagAddress holds the same text as
        /// c_Address and s_AddressDescriptorAddressName, so all three stand for the same name.
        /// </summary>
        internal const string s_TagName = "TagName";
        internal const string s_TagType = "TagType";
        internal const string s_TagAddress = "Address";
        internal const string s_TagComment = "Comment";
        internal const string s_TagTable = "TagTable";
        internal const string s_RowCaption = "RowCaption";
        internal const string s_HWIdentifier = "HWIdentifier";
        internal const string s_UsedBy = "UsedBy";
        /// <summary>
        /// Names of the states that show how an array or tag covers a word, a channel or one of its
        /// halves; each stands as its own key.
        /// </summary>
        internal const string c_ArrayCoversFirstByteInWord = "ArrayCoversFirstByteInWord";
        internal const string c_ArrayCoversFullyWord = "ArrayCoversFullyWord";
        internal const string c_ArrayCoversPartiallyWordFoot = "ArrayCoversPartiallyWordFoot";
        internal const string c_ArrayCoversPartiallyWordHead = "ArrayCoversPartiallyWordHead";
        internal const string c_ArrayCoversSecondByteInWord = "ArrayCoversSecondByteInWord";
        internal const string c_CrossingTwoChannels = "CrossingTwoChannels";
        internal const string c_FullyOccupiedTag = "FullyOccupiedTag";
        /// <summary>
        /// Icon resource names, written as they appear in the resources.
        /// </summary>
        internal const string c_ICO_IECPL_AListBitInChannel = "ICO_IECPL_AListBitInChannel";
        internal const string c_ICO_IECPL_AListByteFootSelectedUn = "ICO_IECPL_AListByteFootSelectedUn";
        internal const string c_ICO_IECPL_AListByteHeadSelectedUn = "ICO_IECPL_AListByteHeadSelectedUn";
        internal const string c_ICO_IECPL_AListByteInWordFoot = "ICO_IECPL_AListByteInWordFoot";
        internal const string c_ICO_IECPL_AListByteInWordHead = "ICO_IECPL_AListByteInWordHead";
        /// <summary>
        /// State names for a tag that fills only the lower or upper half, or sits inside a larger
        /// tag.
        /// </summary>
        internal const string c_LowerHalfFilled = "LowerHalfFilled";
        internal const string c_MiddleOfTag = "MiddleOfTag";
        internal const string c_UpperHalfFilled = "UpperHalfFilled";

        #endregion
        #region CtxMenu strings
        /// <summary>
        /// Resource references in three colon-separated parts: assembly, resource class and
        /// resource key.
        /// </summary>
        internal const string c_CtxMenuCopy = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.MenuService:MenuEditCopyResX";
        internal const string c_CtxMenuPaste = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.MenuService:MenuEditPasteResX";
        internal const string c_CtxMenuCut = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.MenuService:MenuEditCutResX";
        internal const string c_CtxMenuDelete = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.MenuService:MenuEditDeleteResX";
        /// <summary>
        /// Column header menu texts, in the same three-part form as the edit menu texts above.
        /// </summary>
        internal const string c_CtxMenuOptimizeAllColumnWidth = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.ColumnHeaderContextMenuSupport.UI.ContextMenuResources:MenuColumnHeaderContextMenuOptimizeWidthAll";
        internal const string c_CtxMenuOptimizeColumnWidth = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.ColumnHeaderContextMenuSupport.UI.ContextMenuResources:MenuColumnHeaderContextMenuOptimizeWidth";
        internal const string c_CtxMenuShowHideColumn = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.ColumnHeaderContextMenuSupport.UI.ContextMenuResources:MenuColumnHeaderContextMenuShowHide";
        internal const string c_CtxMenuShowAll = "Siemens.Automation.FrameApplication:Siemens.Automation.FrameApplication.Menu.ColumnHeaderContextMenuSupport.UI.ContextMenuResources:MenuColumnHeaderContextMenuShowAll";
       #endregion CtxMenu strings

        #region texts for column header
        /// <summary>
        /// Resource keys for column header texts, each starting with "Text_".
        /// </summary>
        internal const string s_ColumnName = "Text_Name";

        internal const string s_ColumnType = "Text_Type";

        internal const string s_ColumnAddress = "Text_Address";

        internal const string s_ColumnTagTable = "Text_TagTable";

        internal const string s_ColumnComment = "Text_Comment";

        internal const string s_ColumnHwIdentifier = "Text_HWIdentifier";
       
        /// <summary>
        /// "Text_UsedBy"
        /// </summary>
        internal const string s_ColumnUsedBy = "Text_UsedBy";

        /// <summary>
        /// Resource keys for the filter label and for the error and not-available messages of IO
        /// and system tags.
        /// </summary>
        internal const string s_FilterSystemTags = "Text_FilterSystemTags";

        internal const string s_IoTagsError = "Text_IOTags_Error";

        internal const string s_IoTagsNotAvailable = "Text_IOTags_NotAvailable";

        internal const string s_SystemTagsError = "Text_SystemTags_Error";

        internal const string s_SystemTagsNotAvailable = "Text_SystemTags_NotAvailable";


        #endregion


        /// <summary>
        /// Full type name of an HMI application object, held as text and compared by value.
        /// </summary>
        internal const string s_HmiModuleType = "Siemens.Welrator.HwConfiguration.Hmi.Model.HmiApplicationData";

        //"NodeType"
        internal const string s_NodeType = "Siemens.Welrator.HwConfiguration.Model.NodeData";
    }

    /// <summary>
    /// Returning true from GetStandardValuesExclusive tells a property grid that the standard
    /// values form a closed list, so only entries from that list can be picked and free text is not
    /// accepted.
    /// </summary>
    public class TagTypeConverter : TypeConverter
    {
        /// <summary>
        /// The context is ignored, so the result is the same for every property and also when the
        /// context is null.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
