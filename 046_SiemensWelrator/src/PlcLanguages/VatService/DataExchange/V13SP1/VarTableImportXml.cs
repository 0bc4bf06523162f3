/*
 * Imports a watch or force table from XML read through one forward-only XmlReader. StartImportXml
 * loads the folder-structure helper and captures the IdentManager element's outer XML; ImportTable
 * then finds VarTableData and either builds a new table or appends to the folder's existing force
 * table, depending on the table type and the configured force import mode. A new table gets its
 * table-level attributes from CreateEmptyTable, its operand data from ImportIdentXml, and its
 * lines from VarLineImportXml. Appended force lines are parsed, resolved and turned into line
 * storage by the methods here. Every step expects the reader where the previous step left it, so
 * the call order matters.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Xml.XPath;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.Views;
using Siemens.Welrator.PlcLanguages.VatService.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model;

using System.Globalization;
namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.V13SP1
{
    internal class VarTableImportXml : IVarTableImportXml
    {
        private const string s_DataExceptionString = "The current version is not compatible to the version of the file: ";
        /// <summary>
        /// DLC id that CreateAndInitializeFolderStructureExchange loads through the service's
        /// working context.
        /// </summary>
        private const string s_FolderStructureExchangeDlcId = "Siemens.Welrator.PlcLanguages.BlockLogic.FolderStructureExchange";
        /// <summary>
        /// Used to close and look up tables and to reach the core object factory that creates new
        /// tables.
        /// </summary>
        private readonly VatService m_Service;
        /// <summary>
        /// Receives this instance and handles line import for newly created tables in
        /// CreateLinesInEmptyTable.
        /// </summary>
        private readonly VarLineImportXml m_VarLineImportXml;
        /// <summary>
        /// Get VAT Service
        /// </summary>
        internal VatService Service
        {
            get
            {
                return m_Service;
            }
        }
        /// <summary>
        /// Loads the folder-structure component by its fixed id. The component is initialized with
        /// an empty string only when it reports that it is not yet initialized, so a component that
        /// is already set up is used as it is.
        /// </summary>
        private IFolderStructureExchange CreateAndInitializeFolderStructureExchange()
        {
            // The direct cast throws InvalidCastException if the loaded DLC does not implement
            // IFolderStructureExchange.
            IFolderStructureExchange folderStructureExchange = (IFolderStructureExchange)((IDlc)Service).WorkingContext.DlcManager.Load(s_FolderStructureExchangeDlcId);
            if (!folderStructureExchange.IsInitialized)
            {
                folderStructureExchange.Initialize(string.Empty);
            }
            return folderStructureExchange;
        }
        /// <summary>
        /// Constructor of "VarTableImportXml"
        /// </summary>
        /// <param name="service">refers to VatService</param>
        internal VarTableImportXml(VatService service)
        {
            m_Service = service;
            m_VarLineImportXml = new VarLineImportXml(this);
        }
        /// <summary>
        ///  Imports a new table with its associated VarLines using XML provided by a transfer
        ///  library (File containing XML).
        /// </summary>
        /// <param name="folder">refers to core object representing the folder to import to</param>
        /// <param name="reader">refers to the XmlReader storing the table details</param>
        /// <param name="importConfiguration">This object contains all informations which can be asked on import</param>
        /// <param name="tableType">refers to table type</param>
        /// <param name="importedTable">refers to the core object of imported table</param>
        /// <returns><see langword="true"/> when the import has been carried out.</returns>
        /// <exception cref="System.ArgumentNullException">If <b>folder, reader</b> is null</exception>
        /// <exception cref="VatServiceImpExpException"></exception>
        public bool StartImportXml(ICoreObject folder,
                                   XmlReader reader,
                                   string tableType,
                                   IVatImportConfiguration importConfiguration,
                                   out ICoreObject importedTable)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // Created before ImportTable because CreateEmptyTable uses it to choose the target
            // folder by table name.
            IFolderStructureExchange folderStructureExchange = CreateAndInitializeFolderStructureExchange();
            // XmlReader only moves forward, so the IdentManager element must come before
            // VarTableData and the table fields in the file; they are searched for after this
            // read.
            string externalIdent = GetAdditionalData(reader, "IdentManager");
            importedTable = ImportTable(folder, reader, tableType, folderStructureExchange, externalIdent, importConfiguration);
            // Only this true result is returned; every failure surfaces as an exception from the
            // steps above.
            return true;
        }
        /// <summary>
        /// Moves forward to the next element with the given tag and returns its full outer XML.
        /// ReadOuterXml also moves the reader past that element's end, so later reads start after
        /// it. If no such element follows, a VatServiceImpExpException is thrown.
        /// </summary>
        private static string GetAdditionalData(XmlReader reader, string xmlTag)
        {
            if (!reader.ReadToFollowingElement(xmlTag))
            {
                throw new VatServiceImpExpException("Xml file does not contain the <" + xmlTag + "> element!");
            }
            string data = reader.ReadOuterXml();
            return data;
        }
        /// <summary>
        /// Imports a new table with its associated VarLines using XML provided by a transfer
        /// library (File containing XML).
        /// </summary>
        /// <param name="folder">refers to core object representing the folder to import to</param>
        /// <param name="reader">refers to the XmlReader storing the table details</param>
        /// <param name="tableType">refers to table type</param>
        /// <param name="externalIdent">refers to Ident manager external data passed on from user, which need to be resolved</param>
        /// <param name="folderStructureExchange">Use this object to get the folder core object corresponding to the given import place location in the structure tree under the BlockLogicFolder</param>
        /// <returns>returns the CoreObject of the imported table</returns>
        /// <exception cref="System.ArgumentNullException">If <b>folder, reader</b> is null</exception>
        /// <exception cref="VatServiceImpExpException"></exception>
        private ICoreObject ImportTable(ICoreObject folder, XmlReader reader, string tableType, IFolderStructureExchange folderStructureExchange, string externalIdent, IVatImportConfiguration importConfiguration)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // Every table read below starts from the VarTableData element. Without it the import
            // fails before anything is created or deleted.
            if (!reader.ReadToFollowingElement("VarTableData"))
            {
                string VTableDataNotFoundErrorMsg = "The 'VarTableData' element was not found in the file to import.";
                throw new VatServiceImpExpException(VTableDataNotFoundErrorMsg);
            }
            if (reader.EOF)
            {
                throw new VatServiceImpExpException("End of File reached while importing a watch or force table, before import started!");
            }

            ICoreObject importedTable = null;
            bool createNewTable = false;
            // Only the exact string "Force" goes through the force import mode; any other value,
            // including null, creates a new watch table. importConfiguration is read only on this
            // branch.
            if (tableType == "Force")
            {
                ForceTableImportMode importMode = importConfiguration.GetForceTableImportMode();
                // Cancel aborts with an exception before anything is changed. A mode other than
                // Cancel, Override or AppendTo leaves createNewTable false and importedTable null,
                // so null is returned.
                if (importMode == ForceTableImportMode.Cancel)
                {
                    throw new VatServiceImpExpException("The user has canceled the import!");
                }
                else if (importMode == ForceTableImportMode.Override)
                {
                    // Override removes every force table in the folder and then builds a fresh one
                    // below, exactly as for a watch table.
                    DeleteOldForceTable(folder);
                    createNewTable = true;
                }
                else if (importMode == ForceTableImportMode.AppendTo)
                {
                    // AppendTo neither creates a table nor imports the IdentManager data;
                    // externalIdent is not used on this path.
                    importedTable = ImportToExistingForceTable(folder, reader);
                }
            }
            else
            {
                createNewTable = true;
            }
            if (createNewTable)
            {
                // Order matters here. The table must exist before ImportIdentXml, which finds the
                // ident manager through the table, and its update list is then passed to the line
                // import.
                importedTable = CreateEmptyTable(folder, folderStructureExchange, reader, tableType);

                IList<OperandUpdateInfo> updateList = ImportIdentXml(importedTable, externalIdent);

                // Create Lines for the table imported.
                CreateLinesInEmptyTable(reader, importedTable, updateList);
            }
            return importedTable;
        }
        /// <summary>
        /// Deletes every force table linked to the folder. The index advances only past kept
        /// elements; after a delete the same index is checked again, which relies on the deleted
        /// object leaving the linked collection. Example: with [Force, Watch, Force], index 0 is
        /// deleted, Watch then sits at 0 so i becomes 1, and the Force now at 1 is deleted.
        /// </summary>
        private void DeleteOldForceTable(ICoreObject folder)
        {
            ICoreObjectCollection aggregations = folder.GetLinkedObjects(FolderData.AggregatedElements);
            int i = 0;
            while (i < aggregations.Count)
            {
                ICoreObject aggregation = aggregations[i];
                if (aggregation.IsTypeOf(typeof(VarTableForceData)))
                {
                    // Closes the table through the service before deleting its core object.
                    Service.CloseTable(aggregation);
                    aggregation.Delete();
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// Disposes any in-memory model of the existing force table, first closing its view when
        /// the model is fully initialized and the view allows closing. It then fetches the table's
        /// core object again, removes the trailing empty row, moves to the first VarLine and
        /// appends the file's lines.
        /// </summary>
        private ICoreObject ImportToExistingForceTable(ICoreObject folder, XmlReader reader)
        {
            ICoreObject targetObject = folder.GetTarget();
            Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarTable oldVarTableModel = (Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarTable)Service.GetForceTable(targetObject);
            if (oldVarTableModel != null)
            {
                if (oldVarTableModel.IsInitializedCompletely && (oldVarTableModel.VarTableView != null) && oldVarTableModel.VarTableView.CanClose())
                {
                    VarTableViewDomainGridObjectFactory varTableView = (VarTableViewDomainGridObjectFactory)oldVarTableModel.VarTableView;
                    varTableView.DomainGrid.ViewFrame.Close();
                }
                oldVarTableModel.Dispose();
                // The model is only disposed here; the table itself is fetched again as a core
                // object below.
                oldVarTableModel = null;
            }

            ICoreObject table = Service.GetForceTableCoreObject(folder.GetTarget());
            // Removes the trailing empty row before new lines are inserted at the end of the line
            // collection.
            VatServiceImportHelpers.DeleteLastEmptyRow(table);
            // The result is ignored. If no VarLine follows, the reader ends at end of input and
            // the append loop adds nothing.
            reader.ReadToFollowingElement("VarLine");
            AddLinesToForceTable(reader, table);
            return table;
        }
        /// <summary>
        /// Appends lines from the reader to a force table. All lines share one ident access, which
        /// is disposed by the using block, and the storage is flushed once after the last line.
        /// </summary>
        internal void AddLinesToForceTable(XmlReader reader, ICoreObject coreParent)
        {
            if (coreParent == null)
            {
                throw new ArgumentNullException("coreParent");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            IVarTableStorage storage = new VarTableStorage(coreParent, null);
            using (var identAccess = storage.CreateIdentAccess(false))
            {
                // Stops when the reader sits on a VarTable node (start or end) or the input ends.
                // Each call to AddLineToForceTable consumes one line and leaves the reader on the
                // next VarLineData, a VarTable node or a closing VarLineChildren.
                while (reader.Name != "VarTable" && reader.Read())
                {
                    if (reader.EOF)
                    {
                        break;
                    }
                    AddLineToForceTable(coreParent, reader, identAccess, storage);
                }
                // Flushed inside the using block, so the ident access is still alive while the
                // collected lines are written.
                storage.Flush();
            }
        }
        /// <summary>
        /// Reads one force-table line, resolves its operand, creates a force constant when an input
        /// string is present, and inserts the resulting line storage at the end of the table.
        /// </summary>
        private void AddLineToForceTable(ICoreObject coreParent, XmlReader reader, IIdentAccess identAccess, IVarTableStorage tableStorage)
        {
            // Force-line attributes, UIDs and cross-reference kinds are used below, so only
            // force-table storage is accepted.
            if (!tableStorage.IsForceTable)
            {
                string VTableGetLinesError = "AddLineToForceTable cannot be called for standard watch table.";
                throw new VatServiceImpExpException(VTableGetLinesError);
            }

            // Null means no further Comment element exists, so the input is exhausted and nothing
            // is added.
            NameObjectCollection initialAttributes = GetVarLineAttributesForForceTableLine(coreParent, reader);
            if (initialAttributes == null)
            {
                return;
            }

            // The line UID is taken before ident creation because the cross-reference locations
            // for both the operand and the force constant are built from it.
            int nextFreeUID = tableStorage.GetNextFreeId();
            initialAttributes["UId"] = nextFreeUID;
            Format defInputFormat = Format.Default;
            bool monitorCheckedState = false;
            // The modify input string and modify checked state stay empty and false; the
            // ModifyInputString and ModifyChecked values read from the file are not used on this
            // path.
            string modifyInputString = string.Empty;
            bool modifyCheckedState = false;
            string forceInputString = string.Empty;
            bool forceCheckedState = false;
            if (initialAttributes["DefaultFormat"] != null)
            {
                defInputFormat = (Format)initialAttributes["DefaultFormat"];
            }
            if (initialAttributes["MonitorChecked"] != null)
            {
                // bool.Parse accepts only "True" or "False" (any case, with surrounding
                // whitespace) and throws FormatException for other text.
                monitorCheckedState = bool.Parse((string)initialAttributes["MonitorChecked"]);
            }
            if (initialAttributes["ForceInputString"] != null)
            {
                forceInputString = (string)initialAttributes["ForceInputString"];
            }
            if (initialAttributes["ForceChecked"] != null)
            {
                forceCheckedState = bool.Parse((string)initialAttributes["ForceChecked"]);
            }
            // Default triggers are Cyclic for monitor and modify and OnWrite for force. The force
            // trigger is not read from the file.
            string triggerMonitor = PreDefinedTrigger.Cyclic.ToString();
            string triggerModify = PreDefinedTrigger.Cyclic.ToString();
            string triggerForce = PreDefinedTrigger.OnWrite.ToString();
            if (initialAttributes["MonitorTriggerName"] != null)
            {
                triggerMonitor = (string)initialAttributes["MonitorTriggerName"];
            }
            // The modify trigger is taken from the "ModifyTriggerName" value read from the file.
            if (initialAttributes["ModifyTriggerName"] != null)
            {
                triggerModify = (string)initialAttributes["ModifyTriggerName"];
            }
            string displayTagName, displayAddress;
            TypeClass operandType;
            // Besides the ident, this returns the display strings to store on the line and the
            // operand type that CreateConstant needs for the force value.
            IIdent ident = GetIdentForForceTable(tableStorage, identAccess, nextFreeUID, initialAttributes, out displayTagName, out displayAddress, out operandType);

            // An operand that does not exist is skipped. The reader moves on to the closing
            // VarLineChildren that matches the current depth and counts nested openings along the
            // way. Example: <VarLineChildren> raises the depth to 1, its closing tag lowers it to
            // 0, and the next closing VarLineChildren returns. A null ident is not skipped; the
            // line keeps the file's display strings.
            if (ident != null &&
                ident.IdentState == IdentStates.NotExisting)
            {
                // If ident not exists, skip this line
                int childrenDepth = 0;
                while (true)
                {
                    reader.Read();
                    if (reader.EOF)
                    {
                        return;
                    }
                    else if (reader.Name == "VarLineChildren")
                    {
                        if (reader.IsStartElement())
                        {
                            childrenDepth++;
                        }
                        else
                        {
                            if (childrenDepth == 0)
                            {
                                return;
                            }
                            childrenDepth--;
                        }
                    }
                }
            }

            // Replaces the file's display strings with those resolved from the ident.
            initialAttributes["DisplayAddressString"] = displayAddress;
            initialAttributes["DisplayTagString"] = displayTagName;
            // -1 marks a force value without its own UID. GetUid in CreateVarLineStorage later
            // turns any non-positive UID into the next free id. Example: an empty force input
            // leaves -1, which becomes GetNextFreeId().
            int nextFreeForceUid = -1;
            int constantRefId = 0, modifyConstantRefId = 0;
            // The force value gets its own UID, separate from the line UID. Its cross-reference
            // location pairs that UID with the line UID under the force-value access kind.
            if (tableStorage.IsForceTable && !string.IsNullOrEmpty(forceInputString))
            {
                nextFreeForceUid = tableStorage.GetNextFreeId();
                IXRefFactory refFactory = new XRefFactory();
                CrossRefLocation? crossRefLocation = refFactory.CreateIdentXRefLocation(tableStorage.IsPersistent, nextFreeForceUid, nextFreeUID, CrossRefAccessKind.VariableTableForceValue);

                IConstant constant = identAccess.CreateConstant(forceInputString, defInputFormat, operandType, crossRefLocation);
                // The constant is created from the input string as read; only the string stored on
                // the line gets the format prefix.
                forceInputString = identAccess.InputStringUtilities.SetFormatPrefix(forceInputString, defInputFormat, operandType);
                // When no constant is created, the force RefId stays 0.
                if (constant != null)
                {
                    constantRefId = constant.RefId;
                }
            }
            // The force UID is passed for both the modify slot and the force slot. For a force
            // table, CreateVarLineStorage reads only the force slot.
            NameObjectCollection[] varValueAttributes = GetVarValueAttributes(defInputFormat, triggerMonitor, monitorCheckedState, nextFreeForceUid, triggerModify, modifyInputString, modifyCheckedState, modifyConstantRefId, nextFreeForceUid, triggerForce, forceInputString, forceCheckedState, constantRefId);
            // The keys must match those that CreateVarLineStorage and IsEmptyLine read: Line,
            // MonitorValue, ModifyValue and ForceValue.
            Dictionary<string, NameObjectCollection> dicAttributes = new Dictionary<string, NameObjectCollection>();
            dicAttributes.Add("Line", initialAttributes);
            dicAttributes.Add("MonitorValue", varValueAttributes[0]);
            dicAttributes.Add("ModifyValue", varValueAttributes[1]);
            dicAttributes.Add("ForceValue", varValueAttributes[2]);
            IVarLineCollectionStorage varLineCollectionStorage = tableStorage.GetVarLineCollectionStorage();
            IVarLineStorage newLineStorage = CreateVarLineStorage(dicAttributes, tableStorage);
            varLineCollectionStorage.Insert(varLineCollectionStorage.Count, newLineStorage);
            if (reader.EOF)
            {
                return;
            }
            // Moves forward to the next VarLineData, a VarTable node or a closing VarLineChildren,
            // which are the positions the caller's loop expects.
            do
            {
                reader.Read();
            }
            while (reader.Name != "VarTable" && reader.Name != "VarLineData" && (reader.Name != "VarLineChildren" || reader.IsStartElement()));
        }
        /// <summary>
        /// Builds one of three storage shapes from the attribute dictionaries. An all-default line
        /// becomes an empty line that carries only its UID. A comment line carries its flag and
        /// text. Any other line gets a monitor value plus a modify value, or a force value for
        /// force tables, together with operand, format, comment and mute data.
        /// </summary>
        internal static IVarLineStorage CreateVarLineStorage(Dictionary<string, NameObjectCollection> initialAttributes, IVarTableStorage tableStorage)
        {
            IVarLineStorage varLineStorage;

            if (IsEmptyLine(initialAttributes))
            {
                // An empty line is built with the comment flag false and no comment text.
                var lineAttribute = initialAttributes["Line"];
                varLineStorage = new VarLineStorage(null,
                                             GetUid((int)lineAttribute["UId"], tableStorage),
                                             () => tableStorage,
                                             false,
                                             (ICoreTextDataAccess)null);
            }
            else if (IsCommentLine(initialAttributes))
            {
                var lineAttribute = initialAttributes["Line"];
                varLineStorage = new VarLineStorage(null,
                                                               GetUid((int)lineAttribute["UId"], tableStorage),
                                                               () => tableStorage,
                                                               (bool)lineAttribute["IsCommentLine"],
                                                               (ICoreTextDataAccess)lineAttribute["Comment"]);
            }
            else
            {
                var monitorAttr = initialAttributes["MonitorValue"];
                // The monitor value always has UID 0, RefId 0 and no input string; only its
                // trigger and checked state come from the attributes.
                IVarValueStorage monitorValueStorage = new VarValueStorage(0, VatJob.Monitoring,
                                         (string)monitorAttr["TriggerName"], (bool)monitorAttr["Checked"], false, 0, null);

                // The same variable now holds the user value: ForceValue for a force table,
                // ModifyValue otherwise.
                monitorAttr = tableStorage.IsForceTable ? initialAttributes["ForceValue"] : initialAttributes["ModifyValue"];

                IVarValueStorage modifyOrForceValueStorage = new VarValueStorage(GetUid((int)monitorAttr["UId"], tableStorage),
                                                                                 tableStorage.IsForceTable ? VatJob.Force : VatJob.Modify,
                                                                                 (string)monitorAttr["TriggerName"],
                                                                                 (bool)monitorAttr["Checked"],
                                                                                 false,
                                                                                 (int)monitorAttr["RefId"],
                                                                                 (string)monitorAttr["InputString"]);
                var lineAttribute = initialAttributes["Line"];



                varLineStorage = new VarLineStorage(null,
                                                    GetUid((int)lineAttribute["UId"], tableStorage),
                                                    () => tableStorage,
                                                    (string)lineAttribute["DisplayAddressString"],
                                                    (string)lineAttribute["DisplayTagString"],
                                                    (int)lineAttribute["RefId"],
                                                    (Format)lineAttribute["DefaultFormat"],
                                                    monitorValueStorage,
                                                    modifyOrForceValueStorage,
                                                    (ICoreTextDataAccess)lineAttribute["Comment"],
                                                    (bool)lineAttribute["Mute"]);
            }
            return varLineStorage;
        }
        /// <summary>
        /// Keeps a positive UID and replaces zero or a negative value with the table's next free
        /// id. Example: 7 stays 7, while -1 becomes GetNextFreeId().
        /// </summary>
        private static int GetUid(int uid, IVarTableStorage tableStorage)
        {
            if (uid <= 0)
            {
                uid = tableStorage.GetNextFreeId();
            }

            return uid;
        }
        /// <summary>
        /// The key check comes first, so lines without an IsCommentLine entry count as normal lines
        /// and the flag is never cast when it is absent.
        /// </summary>
        private static bool IsCommentLine(Dictionary<string, NameObjectCollection> initialAttributes)
        {
            var lineAttributes = initialAttributes["Line"];
            return lineAttributes.AllKeys.Contains("IsCommentLine")
                && (bool)lineAttributes["IsCommentLine"];
        }
        /// <summary>
        /// A line is empty only when it has no operand (RefId 0), the default format, no comment,
        /// no mute, no display strings and no comment flag, and all three values hold only
        /// defaults. Example: a line whose ident was not created still has RefId 0, but it is not
        /// empty if the file gave it an address or tag text.
        /// </summary>
        private static bool IsEmptyLine(Dictionary<string, NameObjectCollection> initialAttributes)
        {
            var lineAttributes = initialAttributes["Line"];
            return (int)lineAttributes["RefId"] == 0
                && (Format)lineAttributes["DefaultFormat"] == Format.Default
                && lineAttributes["Comment"] == null
                && !(bool)lineAttributes["Mute"]
                && string.IsNullOrEmpty((string)lineAttributes["DisplayAddressString"])
                && string.IsNullOrEmpty((string)lineAttributes["DisplayTagString"])
                && !IsCommentLine(initialAttributes)
                && IsEmptyMonitorValue(initialAttributes["MonitorValue"])
                && IsEmptyUserValueValue(initialAttributes["ModifyValue"])
                && IsEmptyUserValueValue(initialAttributes["ForceValue"]);
        }
        /// <summary>
        /// For the monitor value only the trigger is checked; its checked state does not affect
        /// emptiness.
        /// </summary>
        private static bool IsEmptyMonitorValue(NameObjectCollection initialAttributes)
        {
            if (IsEmptyOrStandardTrigger(initialAttributes))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// A modify or force value is empty when it is unchecked, uses the default trigger, has no
        /// constant RefId and has no input string.
        /// </summary>
        private static bool IsEmptyUserValueValue(NameObjectCollection initialAttributes)
        {
            if (!((bool)initialAttributes["Checked"])
                && IsEmptyOrStandardTrigger(initialAttributes)
                && (int)initialAttributes["RefId"] == 0
                && string.IsNullOrEmpty((string)initialAttributes["InputString"]))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The default trigger depends on the job: OnWrite for Force and Cyclic for every other
        /// job. A null or empty trigger also counts as default. The comparison is an exact,
        /// case-sensitive string match, so "cyclic" in lower case is not treated as default.
        /// </summary>
        private static bool IsEmptyOrStandardTrigger(NameObjectCollection initAttributes)
        {
            if ((VatJob)initAttributes["Job"] == VatJob.Force)
            {
                if (!string.IsNullOrEmpty((string)initAttributes["TriggerName"]))
                {
                    return initAttributes["TriggerName"].Equals(PreDefinedTrigger.OnWrite.ToString());
                }
                return true;
            }

            if (!string.IsNullOrEmpty((string)initAttributes["TriggerName"]))
            {
                return initAttributes["TriggerName"].Equals(PreDefinedTrigger.Cyclic.ToString());
            }
            return true;
        }
        /// <summary>
        /// Reads one force line's fields into a name/value collection. The display fields are read
        /// by position and the rest by searching forward for their names, so the element order in
        /// the file must match this sequence. Checked flags and input strings are stored as strings
        /// and parsed by the caller.
        /// </summary>
        internal NameObjectCollection GetVarLineAttributesForForceTableLine(ICoreObject coreVarTable, XmlReader reader)
        {
            if (coreVarTable == null)
            {
                throw new ArgumentNullException("coreVarTable");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            NameObjectCollection initialAttributes = new NameObjectCollection();
            // Moves to the line's Comment element; the following Read steps into its content,
            // where Culture entries are expected.
            reader.ReadToFollowing("Comment");
            // Without a further "Comment" the input is exhausted and null is returned.
            // AddLineToForceTable then adds no line.
            if (reader.EOF)
            {
                return null;
            }
            reader.Read();
            ReadCommentAndAddToInitialAttributes(coreVarTable.Context, reader, initialAttributes);
            // Enum.Parse accepts a Format name or a numeric string and throws ArgumentException
            // for anything else.
            initialAttributes.Add("DefaultFormat", (Format)Enum.Parse(typeof(Format), reader.ReadElementContentAsString()));
            initialAttributes.Add("DisplayAddressString", reader.ReadElementContentAsString());
            initialAttributes.Add("DisplayTagString", reader.ReadElementContentAsString());
            // ReadToFollowing skips any nodes between the tag string and LineNumber.
            reader.ReadToFollowing("LineNumber");
            initialAttributes.Add("LineNumber", int.Parse(reader.ReadElementContentAsString()));
            initialAttributes.Add("Mute", bool.Parse(reader.ReadElementContentAsString()));
            initialAttributes.Add("Visible", bool.Parse(reader.ReadElementContentAsString()));
            // RefId 0 stands in until GetIdentForForceTable writes the operand's RefId.
            initialAttributes["RefId"] = 0;
            // ReadToFollowing searches forward through the rest of the document, not only inside
            // the current value section.
            reader.ReadToFollowing("MonitorValue");
            reader.ReadToFollowing("TriggerName");
            initialAttributes.Add("MonitorTriggerName", reader.ReadElementContentAsString());
            reader.ReadToFollowing("Checked");
            initialAttributes.Add("MonitorChecked", reader.ReadElementContentAsString());
            reader.ReadToFollowing("ModifyValue");
            reader.ReadToFollowing("InputString");
            initialAttributes.Add("ModifyInputString", reader.ReadElementContentAsString());
            reader.ReadToFollowing("TriggerName");
            initialAttributes.Add("ModifyTriggerName", reader.ReadElementContentAsString());
            reader.ReadToFollowing("Checked");
            initialAttributes.Add("ModifyChecked", reader.ReadElementContentAsString());
            reader.ReadToFollowing("ForceValue");
            reader.ReadToFollowing("InputString");
            initialAttributes.Add("ForceInputString", reader.ReadElementContentAsString());
            reader.ReadToFollowing("Checked");
            initialAttributes.Add("ForceChecked", reader.ReadElementContentAsString());
            return initialAttributes;
        }
        /// <summary>
        /// Builds the attribute sets for the monitor, modify and force values, in that order, which
        /// is the order AddLineToForceTable indexes. All three share the line format and FormatSize
        /// 0. The monitor set has no UId, InputString or RefId, and CreateVarLineStorage does not
        /// read them for the monitor value.
        /// </summary>
        private static NameObjectCollection[] GetVarValueAttributes(Format format, string monTrigger, bool monitorCheckedState, int modUId, string modTrigger, string modifyInputString, bool modifyCheckedState, int modConstantRefId, int forceUId, string frcTrigger, string forceInputString, bool forceCheckedState, int frcConstantRefId)
        {
            NameObjectCollection monitorAttributes = new NameObjectCollection{
                    { "Job", VatJob.Monitoring },
                    { "TriggerName", monTrigger },
                    { "Format", format },
                    { "FormatSize", 0 },
                    { "Checked", monitorCheckedState }
                };
            NameObjectCollection modifyAttributes = new NameObjectCollection{
                    { "UId", modUId },
                    { "Job", VatJob.Modify },
                    { "TriggerName", modTrigger },
                    { "Format", format },
                    { "FormatSize", 0 },
                    { "Checked", modifyCheckedState },
                    { "InputString", modifyInputString },
                    { "RefId", modConstantRefId }
                };
            NameObjectCollection forceAttributes = new NameObjectCollection{
                    { "UId", forceUId },
                    { "Job", VatJob.Force },
                    { "TriggerName", frcTrigger },
                    { "Format", format },
                    { "FormatSize", 0 },
                    { "Checked", forceCheckedState },
                    { "InputString", forceInputString },
                    { "RefId", frcConstantRefId }
                };
            return new NameObjectCollection[] { monitorAttributes, modifyAttributes, forceAttributes };
        }
        /// <summary>
        /// Creates the ident from the file's tag and address strings, using a line-level
        /// cross-reference location whose two ids are both nextFreeId. It writes the ident's RefId
        /// into the attributes and picks display strings and the operand type according to the kind
        /// of ident. If no ident is created, the file's strings are kept and the type is Undefined.
        /// </summary>
        internal static IIdent GetIdentForForceTable(IVarTableStorage storage, IIdentAccess identAccess,
                                                                    int nextFreeId, NameObjectCollection initialAttributes,
                                                                    out string displayTagName, out string displayAddress, out TypeClass operandType)
        {
            if (identAccess == null)
            {
                throw new ArgumentNullException("identAccess");
            }
            if (initialAttributes == null)
            {
                throw new ArgumentNullException("initialAttributes");
            }

            IIdent ident;
            IXRefFactory refFactory = new XRefFactory();
            CrossRefLocation? crossRefLocation = refFactory.CreateIdentXRefLocation(storage.IsPersistent, nextFreeId, nextFreeId, CrossRefAccessKind.VariableTableLine);

            string parseString;
            string displayAddressString = string.Empty;
            string displayTagString = string.Empty;
            if (initialAttributes["DisplayAddressString"] != null)
            {
                displayAddressString = (string)initialAttributes["DisplayAddressString"];
            }
            if (initialAttributes["DisplayTagString"] != null)
            {
                displayTagString = (string)initialAttributes["DisplayTagString"];
            }

            parseString = VatServiceImportHelpers.GetInputStringForParsing(displayTagString, displayAddressString);
            ident = identAccess.CreateIdent(parseString, crossRefLocation);
            if (ident != null)
            {
                initialAttributes["RefId"] = ident.RefId;
                if (ident is ISimpleAccess)
                {
                    ISimpleAccess identSimpleAccess = (ISimpleAccess)ident;
                    // A tag name is shown only when the access has a tag reference that is not
                    // IsTRef; otherwise only the absolute address is displayed.
                    if (identSimpleAccess.TagRef != null && !identSimpleAccess.TagRef.IsTRef)
                    {
                        displayTagName = identSimpleAccess.Display();
                    }
                    else
                    {
                        displayTagName = string.Empty;
                    }
                    displayAddress = identSimpleAccess.AbsDispString;
                    // The hardware type is mapped to its base type class, which CreateConstant
                    // later uses to interpret the force input string.
                    operandType = HWOperandTypeMapping.HWTypeToBaseType(identSimpleAccess.Type.TypeClass);
                }
                else if (ident is IGlobalAccess)
                {
                    IGlobalAccess globalIdent = (IGlobalAccess)ident;
                    // A symbolic-only global has no absolute address, so the address display is
                    // empty.
                    if (globalIdent.IsSymbolicOnly)
                    {
                        displayTagName = globalIdent.Display();
                        displayAddress = string.Empty;
                    }
                    else
                    {
                        displayTagName = globalIdent.Display();
                        displayAddress = globalIdent.AbsDispString;
                    }
                    operandType = HWOperandTypeMapping.HWTypeToBaseType(globalIdent.Type.TypeClass);
                }
                else    // For constant and other types
                {
                    displayTagName = displayTagString;
                    displayAddress = displayAddressString;
                    operandType = TypeClass.Undefined;
                }
            }
            else
            {
                displayTagName = displayTagString;
                displayAddress = displayAddressString;
                operandType = TypeClass.Undefined;
            }
            return ident;
        }

        /// <summary>
        /// Creates Empty Variable Table from the table data read from the XmlReader
        /// </summary>
        /// <param name="tableType">refers to table type</param>
        /// <param name="folder">refers to core object representing the folder to import to</param>
        /// <param name="reader">refers to the XmlReader storing the table details</param>
        /// <returns>returns CoreObject for the Empty Table</returns>
        /// <exception cref="System.ArgumentNullException">If <b>folder, reader</b> is null</exception>
        internal ICoreObject CreateEmptyTable(ICoreObject folder, IFolderStructureExchange folderStructureExchange, XmlReader reader, string tableType)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            var initialAttributes = new NameObjectCollection();
            reader.ReadToFollowingElement("WebServerProperties");
            // long.Parse throws FormatException or OverflowException if the content is not a
            // 64-bit integer.
            initialAttributes.Add("WebServerProperties", long.Parse(reader.ReadElementContentAsString()));
            reader.ReadToFollowingElement("MonOptLevel");
            MonitoringOptimizationLevel levelValue = (MonitoringOptimizationLevel)Enum.Parse(typeof(MonitoringOptimizationLevel), reader.ReadElementContentAsString());
            initialAttributes.Add("MonOptLevel", levelValue);
            // Unlike the other fields, a missing VarTableLayout throws; its whole outer XML is
            // stored as a blob.
            string data = GetAdditionalData(reader, "VarTableLayout");
            CoreXmlBlob tableLayoutValue = new CoreXmlBlob(data);
            initialAttributes.Add("VarTableLayout", tableLayoutValue);
            reader.ReadToFollowingElement("Name");
            string variableTableTargetName = reader.ReadElementContentAsString();
            reader.ReadToFollowingElement("Author");
            initialAttributes.Add("Author", reader.ReadElementContentAsString());
            // Steps from the Author element's end into the comment, where Culture entries are
            // expected.
            reader.Read();
            ReadCommentAsCoreTextAttributeAndAddToInitialAttributes(folder.Context, reader, initialAttributes);
            reader.ReadToFollowingElement("Version");
            initialAttributes.Add("Version", reader.ReadElementContentAsString());
            reader.ReadToFollowingElement("PositionCurrentId");
            initialAttributes.Add("PositionCurrentId", int.Parse(reader.ReadElementContentAsString()));
            // After PositionCurrentId the reader sits on the next sibling. Consecutive FreeIds
            // elements are each read as an integer. Example:
            // <FreeIds>3</FreeIds><FreeIds>9</FreeIds> gives [3, 9]. Without any FreeIds element
            // no attribute is added.
            if (reader.Name == "FreeIds")
            {
                CoreArrayInt32 freeIdsValue = new CoreArrayInt32();
                while (reader.Name == "FreeIds")
                {
                    freeIdsValue.Add(reader.ReadElementContentAsInt());
                }
                initialAttributes.Add("FreeIds", freeIdsValue);
            }

            // The table name is looked up under the WatchtablesFolder structure; when no folder is
            // found, the folder passed in is used.
            ICoreObject targetFolder = folderStructureExchange.GetFolderCoreObject("WatchtablesFolder", variableTableTargetName);
            if (targetFolder == null)
            {
                targetFolder = folder;
            }
            ICoreObject coreNewVarTable = (tableType == "Force")
                                            ? Service.CoreObjectFactory.CreateVarTableForceData(targetFolder, initialAttributes, true)
                                            : Service.CoreObjectFactory.CreateVarTableData(targetFolder, variableTableTargetName, initialAttributes, true);

            // Returns null when creation produced nothing or the reader is already at end of
            // input. ImportIdentXml then throws ArgumentNullException for the null table.
            if (reader.EOF || coreNewVarTable == null)
            {
                return null;
            }

            else
            {
                return coreNewVarTable;
            }
        }
        /// <summary>
        /// Reads pairs made of a Culture element and the element after it, which holds the text,
        /// for as long as the current element is named Culture. Reading stops at the first pair
        /// with an empty part. Example: Culture "de-DE" followed by "Pumpe" stores that text for
        /// German. An unknown culture name throws CultureNotFoundException, and a repeated culture
        /// makes Dictionary.Add throw ArgumentException. The Comment attribute is added only if at
        /// least one pair was kept.
        /// </summary>
        internal void ReadCommentAndAddToInitialAttributes(ICoreContext context, XmlReader reader, NameObjectCollection initialArguments)
        {
            if (reader.Name == "Culture")
            {
                Dictionary<CultureInfo, string> commentForCultures = new Dictionary<CultureInfo, string>();
                while (reader.Name == "Culture")
                {
                    string cultureInfo = reader.ReadElementContentAsString();
                    string value = reader.ReadElementContentAsString();
                    if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(cultureInfo))
                    {
                        break;
                    }
                    CultureInfo cult = new CultureInfo(cultureInfo);
                    commentForCultures.Add(cult, value);
                }
                if (commentForCultures.Count != 0)
                {
                    ICoreTextDataAccess commentCore = VatCommentFactory.CreateCommentAttribute(context, false);
                    foreach (KeyValuePair<CultureInfo, string> cultureElement in commentForCultures)
                    {
                        commentCore[cultureElement.Key] = cultureElement.Value;
                    }
                    initialArguments.Add("Comment", commentCore);
                }
                // Steps past the closing element of the comment so that the next positional read
                // starts at the following field.
                if (reader.NodeType.ToString() == "EndElement")
                {
                    reader.Read();
                }
            }
        }
        /// <summary>
        /// Same reading rules as ReadCommentAndAddToInitialAttributes, but the comment is held as a
        /// CoreTextAttribute; it is used for the table-level comment in CreateEmptyTable.
        /// </summary>
        internal void ReadCommentAsCoreTextAttributeAndAddToInitialAttributes(ICoreContext context, XmlReader reader, NameObjectCollection initialArguments)
        {
            if (reader.Name == "Culture")
            {
                Dictionary<CultureInfo, string> commentForCultures = new Dictionary<CultureInfo, string>();
                while (reader.Name == "Culture")
                {
                    string cultureInfo = reader.ReadElementContentAsString();
                    string value = reader.ReadElementContentAsString();
                    if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(cultureInfo))
                    {
                        break;
                    }
                    CultureInfo cult = new CultureInfo(cultureInfo);
                    commentForCultures.Add(cult, value);
                }
                if (commentForCultures.Count != 0)
                {
                    CoreTextAttribute commentCore = VatCommentFactory.CreateCommentAttribute(context, false);
                    foreach (KeyValuePair<CultureInfo, string> cultureElement in commentForCultures)
                    {
                        commentCore[cultureElement.Key] = cultureElement.Value;
                    }
                    initialArguments.Add("Comment", commentCore);
                }
                if (reader.NodeType.ToString() == "EndElement")
                {
                    reader.Read();
                }
            }
        }
        /// <summary>
        /// Fills a new table line by line through VarLineImportXml. A null reader or table returns
        /// without creating or flushing storage. The loop ends at end of input or when the line
        /// importer returns null. After each insert the reader moves forward to the next
        /// VarLineData or a VarTable node, and the storage is flushed once at the end.
        /// </summary>
        internal void CreateLinesInEmptyTable(XmlReader reader, ICoreObject coreVarTable, IList<OperandUpdateInfo> operandUpdateInfos)
        {

            if (reader == null)
            {
                return;
            }
            if (coreVarTable == null)
            {
                return;
            }

            IVarTableStorage storage = new VarTableStorage(coreVarTable, null);
            IVarLineCollectionStorage varLineCollection = storage.GetVarLineCollectionStorage();
            while (reader.Read())
            {
                if (reader.EOF)
                {
                    break;
                }
                // operandUpdateInfos comes from ImportIdentXml and is null when the file had no
                // IdentManager data.
                IVarLineStorage newLineStorage = m_VarLineImportXml.StartImportVarLineXml(storage, reader, operandUpdateInfos);
                if (newLineStorage == null)
                {
                    break;
                }

                if (reader.EOF)
                {
                    break;
                }

                varLineCollection.Insert(varLineCollection.Count, newLineStorage);

                do
                {
                    reader.Read();
                }
                while (reader.Name != "VarTable" && reader.Name != "VarLineData");
            }

            storage.Flush();
        }
        /// <summary>
        /// Resolves the IdentManager XML for the table's ident manager. Empty or null data gives a
        /// null update list; a null table throws first. The online registration lasts only for the
        /// using block. Inside it, idents are read with the overwrite check and then adapted back
        /// from online, with a callback that returns null for every type and index.
        /// </summary>
        internal IList<OperandUpdateInfo> ImportIdentXml(ICoreObject coreVarTable, string data)
        {
            if (coreVarTable == null)
                throw new ArgumentNullException("coreVarTable");
            if (string.IsNullOrEmpty(data))
                return null;
            IIdentManager iIdentManager = IdentManagerUtilities.GetIdentManagerFor(coreVarTable);
            // Set Api to Online
            IList<OperandUpdateInfo> updateList;
            using (iIdentManager.Register(IdentManagerRegisterMode.Online))
            {
                iIdentManager.XmlExportImport.GetIdentsForXmlOnline(data, out updateList, ImportExportFlags.CheckForOverwrite);
                iIdentManager.AdaptFromOnline((type, index) => null);
            }
            return updateList;
        }

    }
}
