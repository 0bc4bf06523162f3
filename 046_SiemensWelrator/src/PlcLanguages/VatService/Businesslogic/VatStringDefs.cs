/*
 * Gathers the string constants that the var table service shares: attribute ids for lines and
 * tables, table kinds, CSV and XML exchange names, clipboard format names, command arguments and
 * ids, service ids, ids for browsing watch and force tables, copy and paste operation names, and
 * full type names. Every member sits in a nested static class and is read by its qualified name,
 * such as VatStringDefs.CommandIds.CommandAddRow; nothing here has behaviour. The values are
 * matched elsewhere as exact strings, so changing one changes what matches it.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The class is static and internal, so it has no instances, and only this assembly or
    /// assemblies granted internal access can refer to it.
    /// </summary>
    internal static class VatStringDefs
    {
        /// <summary>
        /// These ids name attributes of a line or a table. Several of them share their text with
        /// constants in the Xml class, such as Name, Author, Comment and FreeIds, but they are
        /// separate constants, so editing one leaves the other unchanged.
        /// </summary>
        internal static class VarLineAttributeIds
        {
            internal const string Status1BMP = "Status1BMP";
            internal const string Status2BMP = "Status2BMP";
            internal const string Address = "Address";
            internal const string TagName = "TagName";
            internal const string Format = "Format";
            internal const string MonitorValue = "MonitorValue";
            internal const string MonitorTrigger = "MonitorTrigger";
            internal const string ModifyTrigger = "ModifyTrigger";
            /// <summary>
            /// Value and ModifyValue are distinct ids. ModifyValue, ModifyValueBMP2 and
            /// ModifyValueCheckBox form one group, and ForceValue, ForceValueBMP2 and
            /// ForceValueCheckBox mirror that group for force values.
            /// </summary>
            internal const string Value = "Value";
            internal const string ModifyValue = "ModifyValue";
            internal const string ModifyValueBMP2 = "ModifyValueBMP2";
            internal const string ModifyValueCheckBox = "ModifyValueCheckBox";
            internal const string ForceValue = "ForceValue";
            internal const string ForceValueBMP2 = "ForceValueBMP2";
            internal const string ForceValueCheckBox = "ForceValueCheckBox";
            internal const string Comment = "Comment";
            internal const string Author = "Author";
            internal const string Version = "Version";
            internal const string MonOptLevel = "MonOptLevel";
            internal const string WebServerProperties = "WebServerProperties";
            internal const string VarTableLayout = "VarTableLayout";
            internal const string PositionCurrentId = "PositionCurrentId";
            internal const string FreeIds = "FreeIds";
            internal const string Name = "Name";
            internal const string CreationTime = "CreationTime";
            internal const string ModifiedTime = "ModifiedTime";
            /// <summary>
            /// RefId and UId pair with UserValueRefId and UserValueUId. The UserValue pair appears
            /// in both the modify list and the force list below, and the plain pair appears in
            /// neither.
            /// </summary>
            internal const string RefId = "RefId";
            internal const string UId = "UId";
            internal const string UserValueRefId = "UserValueRefId";
            internal const string UserValueUId = "UserValueUId";
            internal const string IsCommentLine = "IsCommentLine";
            internal const string Mute = "Mute";
            internal const string InputString = "InputString";
            internal const string Checked = "Checked";
            internal const string TagComment = "TagComment";

            /// <summary>
            /// The three lists group attribute ids by kind of value: two monitor ids, five modify
            /// ids and four force ids. They are static fields holding List&lt;string&gt; instances
            /// rather than constants, so every user of this class shares the same list objects.
            /// </summary>
            internal static List<string> MonitorValueAttributes =
                new List<string> { MonitorTrigger, MonitorValue };

            /// <summary>
            /// This list differs from ForceValueAttibutes only by ModifyTrigger, its second
            /// element; the other four ids appear in both lists in the same relative order.
            /// </summary>
            internal static List<string> ModifyValueAttributes =
                new List<string> { UserValueUId, ModifyTrigger, UserValueRefId, InputString, Checked };

            /// <summary>
            /// This list holds no trigger id. ModifyTrigger appears only in the modify list and
            /// MonitorTrigger only in MonitorValueAttributes.
            /// </summary>
            internal static List<string> ForceValueAttibutes =
                new List<string> { UserValueUId, UserValueRefId, InputString, Checked };
        }

        /// <summary>
        /// The table kind names are static readonly rather than const, so they are read at run time
        /// and cannot be used as switch case labels or as attribute arguments.
        /// </summary>
        internal static class Tables
        {
            internal static readonly string Watch = "Watch";
            internal static readonly string Force = "Force";
        }

        /// <summary>
        /// Holds the names used when tables are exchanged through files: file extensions, CSV
        /// tokens, and XML element and attribute names.
        /// </summary>
        internal static class DataExchange
        {
            internal static class FileTypes
            {
                /// <summary>
                /// The extensions include the leading dot, which is the form Path.GetExtension
                /// returns. Like the table names, they are static readonly rather than const.
                /// </summary>
                internal static readonly string Xml = ".xml";
                internal static readonly string Csv = ".csv";
            }

            internal static class Csv
            {
                /// <summary>
                /// The single-character tokens are stored as strings, so they pass directly to
                /// string methods such as Split or Contains, but a char comparison needs an index,
                /// as in Delimiter[0].
                /// </summary>
                internal const string Delimiter = ";";
                internal const string Quote = "\"";
                /// <summary>
                /// The literal is an escaped backslash, so Escape holds one character and its
                /// Length is 1.
                /// </summary>
                internal const string Escape = "\\";
                /// <summary>
                /// The three information markers end in a colon, so any comparison must include it.
                /// For example, a field reading LineInformation without the colon does not equal
                /// the LineInformation constant.
                /// </summary>
                internal const string TableInformation = "TableInformation:";
                internal const string LineInformation = "LineInformation:";
                internal const string LineCommentInformation = "LineCommentInformation:";
            }

            /// <summary>
            /// XML element and attribute names are case-sensitive, so each constant must match the
            /// document's names character for character.
            /// </summary>
            internal static class Xml
            {
                /// <summary>
                /// XML compares namespace URIs as exact strings, so any variation, even in case or
                /// a trailing slash, names a different namespace.
                /// </summary>
                internal const string NamespaceIECPL = "http://www.siemens.com/automation/2010/IECPL";
                /// <summary>
                /// Schema holds the standard XML Schema instance namespace, which documents
                /// conventionally bind to the xsi prefix held in AttributeXsi, as in an xsi:type
                /// attribute.
                /// </summary>
                internal const string Schema = "http://www.w3.org/2001/XMLSchema-instance";

                /// <summary>
                /// The element names include several whose text equals an id in
                /// VarLineAttributeIds, such as FreeIds, Name, Author, Comment and VarTableLayout;
                /// the two sets are still kept as independent constants.
                /// </summary>
                internal const string ElementAllVarTable = "AllVarTable";
                internal const string ElementVarTable = "VarTable";
                internal const string ElementVarTableData = "VarTableData";
                internal const string ElementIVarTableAttributeData = "IVarTableAttributeData";
                internal const string ElementFreeIds =  "FreeIds";
                internal const string ElementId = "Id";
                internal const string ElementCoreAttributes = "ICoreAttributes";
                internal const string ElementName = "Name";
                internal const string ElementAuthor = "Author";
                internal const string ElementComment = "Comment";
                internal const string ElementText = "Text";
                internal const string ElementIdentManager = "IdentManager";
                internal const string ElementVarTableLayout = "VarTableLayout";
                internal const string ElementVarItems = "VarItems";
                internal const string ElementVarLines = "VarLines"; 

                /// <summary>
                /// XML reserves the xmlns prefix for namespace declarations, so it is combined with
                /// AttributeXsi to declare that prefix, as xmlns:xsi.
                /// </summary>
                internal const string AttributePrefixXmlns = "xmlns";
                internal const string AttributeXsi = "xsi";
                internal const string AttributeType = "Type";
                internal const string AttributeVersion = "Version";
                internal const string AttributeWebServerProperties = "WebServerProperties";
                internal const string AttributePositionCurrentId = "PositionCurrentId";
                internal const string AttributeMonOptLevel = "MonOptLevel";
                internal const string AttributeCreationTime = "CreationTime";
                internal const string AttributeModifiedTime = "ModifiedTime";
                internal const string AttributeCulture = "Culture";
            }
        }

        /// <summary>
        /// Clipboard data is told apart by format name, so data placed under one of these names can
        /// be read back only under the same name. Tags, Text and Vat are three separate formats.
        /// </summary>
        internal static class ClipboardFormats
        {
            internal const string Tags = "CF_TAGS";
            internal const string Text = "CF_TEXT";
            internal const string Vat = "CF_VAT";
        }

        /// <summary>
        /// These are argument keys. The SourceOperation key shares its name with the
        /// SourceOperation class below, which holds the cut, move and copy values.
        /// </summary>
        internal static class CommandArgs
        {
            internal const string FormatterCache = "FormatterCache";
            internal const string SourceOperation = "SourceOperation";
        }

        /// <summary>
        /// Command ids are dotted strings grouped by prefix: Common, Application, DataExchange,
        /// DomainGrid and IECPL.VatService. A command is matched only by its exact id, and the
        /// compiler does not check these strings, so a changed value stops matching without any
        /// error.
        /// </summary>
        internal static class CommandIds
        {
            internal const string CommandContextExportHandlerCommandId = "DataExchange.ContextExportHandler";
            internal const string CommandCommonResetCommandId = "Common.Reset";
            internal const string CommandOpnsImportFinalizerCommandId = "IECPL.VatService.OpnsImportFinalizer";
            internal const string CommandCommonCreateCommandId = "Common.Create";
            internal const string CommandCommonSetPropertiesCommandId = "Common.SetProperties";
            internal const string CommandAddNewWatchTableCommandId = "IECPL.VatService.AddNewWatchtable";
            internal const string CommandAddDefaultEmptyLineCommandId = "IECPL.VatService.AddDefaultEmptyLine";
            internal const string CommandCommonSubPasteCommandId = "Common.SubPaste";
            internal const string CommandCommonPasteCommandId = "Common.Paste";
            internal const string CommandCommonDeleteCommandId = "Common.Delete";
            internal const string CommandCreateNewVarLineId = "IECPL.VatService.CreateNewVarLine";
            internal const string CommandMergeForcedOperandsAndValuesId = "IECPL.VatService.MergeForcedOperandsAndValues";
            internal const string CommandApplicationVarTableSubPasteSpecialCommandId = "Application.VarTableSubPasteSpecial";
            internal const string CommandApplicationSubPasteSpecialCommandId = "Application.SubPasteSpecial";
            internal const string CommandApplicationVarTableSubPasteCommandId = "Application.VarTableSubPaste";
            /// <summary>
            /// This constant holds the same text as CommandCommonDeleteCommandId, so a comparison
            /// against either one gives the same result.
            /// </summary>
            internal const string CommonDeleteCommandId = "Common.Delete";
            internal const string GoOnlineCommandId = "Application.GoOnline";
            internal const string AutofillCommandId = "DomainGrid.AutoFillEnd";
            internal const string ShowPropertiesDialogId = "Application.ShowPropertiesDialog";
            internal const string ShowPropertiesId = "Application.ShowProperties";
            /// <summary>
            /// CommandCommonSetProperty differs from CommandCommonSetPropertiesCommandId by the
            /// plural, so the two constants name different commands.
            /// </summary>
            internal const string CommandCommonSetProperty = "Common.SetProperty";
            internal const string CommandSetColumnVisibility = "IECPL.VatService.SetColumnVisibility";
            internal const string CommandSetColumnWidth = "IECPL.VatService.SetColumnWidth";
            internal const string CommandAdaptIdents = "IECPL.VatService.AdaptIdents";
            internal const string CommandOpenForceTable = "IECPL.VatService.OpenForceTable";
            internal const string CommandVarTableExportCommandId = "IECPL.VatService.VarTableExport";
            internal const string CommandVarTableImportCommandId = "IECPL.VatService.VarTableImport";
            internal const string CommandAddRow = "IECPL.VatService.AddRow";
            internal const string CommandInsertRow = "IECPL.VatService.InsertRow";
            internal const string CommandUpdateChangedAndMergedIdents = "IECPL.VatService.UpdateChangedAndMergedIdents";
            internal const string CommandInsertCommentLine = "IECPL.VatService.InsertCommentLine";
            internal const string CommandGotoDefinition = "IECPL.VatService.GotoDefinition";
        }

        /// <summary>
        /// These ids name services that are looked up by string. The compiler does not catch a typo
        /// in any value; it only shows when the lookup runs.
        /// </summary>
        internal static class DlcServiceIds
        {
            internal const string VarTablePrintingDlc = "PlcLanguages.VarTablePrintingDlc";
            internal const string VarTableViewPrinting = "PlcLanguages.VarTableViewPrinting";
            internal const string VatServiceAccessControlProviderUI =
                "PlcLanguages.VarServiceAccessControlProviderUI";
            internal const string TmpIdentManagerFactory = "PlcLanguages.IdentManager.TmpIdentManagerFactory";
            internal const string IdentDepository = "PlcLanguages.IdentManager.IdentDepository";
            internal const string CallbackScopeId = "Siemens.Automation.Basics.Online.CallbackScope";
            internal const string DomainEntityProvider = "Siemens.Welrator.Lang.VAT.DomainEntityProvider";
        }

        internal static class ModelObjectAttributeIds
        {
            internal const string ItemData = "ItemData";
            internal const string LineComments = "LineComments";
        }

        /// <summary>
        /// Most of these ids are a dotted prefix followed by the table or entry name, and, for
        /// property adapters, the property.
        /// </summary>
        internal static class OpennessIds
        {
            internal const string Table_CommentEntryName = "Siemens.Welrator.PlcLanguages.VatService.Openness.TableCommentEntry";
            internal const string Table_IsConsistencyPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.TableIsConsistent";

            /// <summary>
            /// Table_Entry_ParentRelationName is a bare relation name, unlike the fully qualified
            /// ids around it.
            /// </summary>
            internal const string Table_Entry_ParentRelationName = "Parent";


            #region LineRelatedIds
            /// <summary>
            /// These two ids reuse type-style names from other namespaces rather than the prefix
            /// shared by the other watch table ids.
            /// </summary>
            internal const string WatchTable_PropertyAdapterName = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
            internal const string WatchTable_VarTableData = "Siemens.Welrator.Lang.Model.Debugging.VarTableData";
            internal const string WatchTable_Name = "Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing.BrowsableWatchTable";
            internal const string WatchTable_TableNamePropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableName";
            internal const string WatchTable_EntryName = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry";
            /// <summary>
            /// Watch table entries have eight property adapter ids. The force table entries below
            /// have six: they have no row number or modify trigger counterpart, and ForceValue
            /// takes the place of ModifyValue.
            /// </summary>
            internal const string WatchTableEntry_RowNumberPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.RowNumber";
            internal const string WatchTableEntry_NamePropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.Name";
            internal const string WatchTableEntry_AddressPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.Address";
            /// <summary>
            /// The Format adapter ids end in DisplayFormat, not Format, so their text does not
            /// follow the constant names.
            /// </summary>
            internal const string WatchTableEntry_FormatPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.DisplayFormat";
            internal const string WatchTableEntry_MonitorTriggerPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.MonitorTrigger";
            internal const string WatchTableEntry_ModifyValuePropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyValue";
            /// <summary>
            /// The intention ids end in ModifyIntention here and in ForceIntention for force table
            /// entries.
            /// </summary>
            internal const string WatchTableEntry_IntentionPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyIntention";
            internal const string WatchTableEntry_ModifyTriggerPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry.ModifyTrigger";

            internal const string ForceTable_Name = "Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing.BrowsableForceTable";
            internal const string ForceTable_EntryName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry";
            internal const string ForceTable_TableNamePropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableName";
            internal const string ForceTableEntry_NamePropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Name";
            internal const string ForceTableEntry_AddressPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Address";
            internal const string ForceTableEntry_FormatPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.DisplayFormat";
            internal const string ForceTableEntry_MonitorTriggerPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.MonitorTrigger";
            internal const string ForceTableEntry_ValuePropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceValue";
            internal const string ForceTableEntry_IntentionPropertyAdapter = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceIntention";
            #endregion
        }

        /// <summary>
        /// The values are lowercase, so an ordinal comparison with a differently cased string such
        /// as Copy does not match.
        /// </summary>
        internal static class SourceOperation
        {
            internal const string Cut = "cut";
            internal const string Move = "move";
            internal const string Copy = "copy";
        }

        /// <summary>
        /// These are full type names kept as strings. The compiler does not check them when those
        /// types are renamed or moved, so the values must be changed by hand to keep matching.
        /// </summary>
        internal static class Types
        {
            internal const string StructureItemData =
                "Siemens.Welrator.Lang.Model.Structures.StructureItemData";
            internal const string VarLine = 
                    "Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarLine";
            internal const string VarLineView =
                    "Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarLineView";

        }
    }
}
