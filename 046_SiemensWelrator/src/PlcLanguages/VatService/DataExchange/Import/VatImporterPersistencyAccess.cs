/*
 * Gives the table importers access to storage. New tables are created through the core object
 * factory inside a folder looked up via the folder structure exchange, falling back to the import
 * folder, and are opened and wrapped in a VarTableImportFacade. For force tables it can delete
 * every force table object in the folder, or reopen the existing force table of the folder's
 * target for appending, after closing its open view and disposing the current instance so the
 * reopened table reads the stored content. The two flags fixed at construction choose between the
 * force and the watch factory calls and are passed on to them.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Views;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal class VatImporterPersistencyAccess : IVatImporterPersistencyAccess
    {
        private ICoreObject m_folder;
        private IFolderStructureExchange m_folderStructureExchange;
        private VatService m_vatService;
        private IVatCoreObjectFactory m_coreObjectFactory;

        /// <summary>
        /// Both flags stay constant for the lifetime of this object; the importer factory creates a
        /// separate instance per table kind and format.
        /// </summary>
        private bool m_isForceTable;
        private bool m_isXmlImport;

        public VatImporterPersistencyAccess(ICoreObject folder, IFolderStructureExchange folderStructureExchange, VatService vatService, IVatCoreObjectFactory coreObjectFactory, bool isForceTable, bool isXmlImport)
        {
            if (folder == null)
            {
                throw new System.ArgumentNullException(nameof(folder));
            }

            if (folderStructureExchange == null)
            {
                throw new ArgumentNullException(nameof(folderStructureExchange));
            }

            if (vatService == null)
            {
                throw new ArgumentNullException(nameof(vatService));
            }

            if (coreObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(coreObjectFactory));
            }

            m_folder = folder;
            m_folderStructureExchange = folderStructureExchange;
            m_vatService = vatService;
            m_coreObjectFactory = coreObjectFactory;
            m_isForceTable = isForceTable;
            m_isXmlImport = isXmlImport;
        }

        public ICoreTextDataAccess CreateCoreText()
        {
            return VatCommentFactory.CreateCommentAttribute(m_folder.Context, false);
        }

        public IVarTableInternal TryCreateVarTable(string tableName, Siemens.Automation.Basics.NameObjectCollection initialArguments)
        {
            // The folder is looked up by the "WatchtablesFolder" kind and the table name; when
            // none is found, the table goes straight into the import folder.
            ICoreObject folder = m_folderStructureExchange.GetFolderCoreObject("WatchtablesFolder", tableName);

            if (folder == null)
            {
                folder = m_folder;
            }

            ICoreObject varTableCoreObject = null;
            // The force table factory call takes no table name, while the watch table call does.
            if (m_isForceTable)
            {
                varTableCoreObject = m_coreObjectFactory.CreateVarTableForceData(folder, initialArguments, m_isXmlImport);
            }
            else
            {
                varTableCoreObject = m_coreObjectFactory.CreateVarTableData(folder, tableName, initialArguments, m_isXmlImport);
            }

            // The result is null when the business logic registered under
            // "PlcLanguages.VatService" is not an IVarTableInternal, which TryCreateVarTableFacade
            // checks before wrapping.
            IBusinessLogicConnector connector = varTableCoreObject as IBusinessLogicConnector;
            var businessLogic = connector.GetBusinessLogic("PlcLanguages.VatService");

            return businessLogic as IVarTableInternal;
        }

        public IVarTableImportFacade TryCreateVarTableFacade(string tableName, Siemens.Automation.Basics.NameObjectCollection initialArguments)
        {
            IVarTableInternal table = TryCreateVarTable(tableName, initialArguments);

            if (table == null)
            {
                return null;
            }

            // Open runs only for a table that is not yet fully initialized; an already open table
            // is wrapped as it is.
            if (table.IsInitializedCompletely == false)
            {
                table.Open();
            }
            return new VarTableImportFacade(table);
        }

        public void DeleteTheForceTable()
        {
            using (ICoreObjectCollection aggregatedElements = m_folder.GetLinkedObjects(Siemens.Automation.DomainModel.FolderData.AggregatedElements))
            {
                // The loop relies on Delete removing the element from the collection, so the next
                // element moves into index i and i grows only for kept elements. For example, with
                // [Force, Watch, Force] the item at 0 is deleted, leaving [Watch, Force]; Watch is
                // kept and i becomes 1; Force is deleted, leaving [Watch], and the loop ends.
                for (int i = 0; (i < aggregatedElements.Count);)
                {
                    ICoreObject foundForceTable = aggregatedElements[i];
                    if (foundForceTable.IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Debugging.VarTableForceData)))
                    {
                        foundForceTable.Delete();
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        public IVarTableInternal OpenTheForceTableForAppending()
        {
            // The force table is found through the folder's target, not through the folder itself.
            ICoreObject forcingTargetCoreObject = m_folder.GetTarget();

            // Ensure that no other force table is using the storage to prevent a storage override and ensure to have the latest content.
            CloseTheForceTableIfPossible(m_vatService.GetForceTable(forcingTargetCoreObject) as IVarTableInternal);

            // The lookup is repeated because the previous instance was disposed by the close step,
            // so this call gets the table that will be appended to.
            IVarTableInternal forceTableToAppend = m_vatService.GetForceTable(forcingTargetCoreObject) as IVarTableInternal;

            if (forceTableToAppend == null)
            {
                throw new VatServiceImpExpException("There is no force table to open!");
            }

            // For a table that is not yet open, a trailing empty row is removed from storage
            // before opening, so appended rows follow the last real row; the facade re-adds a
            // trailing empty row after each append.
            if (!forceTableToAppend.IsInitializedCompletely)
            {
                DeleteLastEmptyRow(forceTableToAppend);
                forceTableToAppend.Open();
            }

            return forceTableToAppend;
        }

        private void DeleteLastEmptyRow(IVarTableInternal table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            var tableStorage = table.Storage;
            var lineCollectionStorage = tableStorage.GetVarLineCollectionStorage();
            // Precondition: the line storage holds at least one line, since the last index is
            // Count - 1.
            var lastLine = lineCollectionStorage[lineCollectionStorage.Count - 1];
            if (lastLine.IsEmpty)
            {
                lineCollectionStorage.DeleteRange(new List<IVarLineStorage>() { lastLine });
                // The object ids of the removed line and of its user value are handed back to the
                // table storage for reuse, and the storage is flushed so Open reads the shortened
                // list.
                tableStorage.RecycleObjectId(lastLine.UId);

                if ((lastLine.UserValueStorage != null))
                {
                    tableStorage.RecycleObjectId(lastLine.UserValueStorage.UId);
                }
                tableStorage.Flush();
            }
        }

        public IVarTableImportFacade OpenTheForceTableFacadeForAppending()
        {
            IVarTableInternal forceTableToAppend = OpenTheForceTableForAppending();
            // The caller owns the returned facade; disposing it flushes and disposes the force
            // table.
            return new VarTableImportFacade(forceTableToAppend);
        }

        private void CloseTheForceTableIfPossible(IVarTableInternal tableToClose)
        {
            if (tableToClose != null)
            {
                // Only a fully initialized table has a view to close, and its frame is closed only
                // if the view agrees through CanClose; the table itself is disposed in every case
                // once it is non-null.
                if (tableToClose.IsInitializedCompletely)
                {
                    var varTableView = tableToClose.VarTableView;
                    if (varTableView != null)
                    {
                        if (varTableView.CanClose())
                        {
                            // The casts assume the view is a VarTableViewDomainGridObjectFactory
                            // whose grid's ViewFrame is an IFrame; otherwise InvalidCastException
                            // is thrown here.
                            IFrame viewFrame = (IFrame)((VarTableViewDomainGridObjectFactory)varTableView).DomainGrid.ViewFrame;
                            viewFrame.Close();
                        }
                    }
                }
                ((IDisposable)tableToClose).Dispose();
            }
        }
    }
}
