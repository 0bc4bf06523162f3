/*
 * Target side of an import: it creates text objects and new tables, and it deletes the force table
 * or opens it for appending. Both table creation and force-table opening come in two forms, one
 * returning the table itself and one returning an import facade.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal interface IVatImporterPersistencyAccess
    {
        ICoreTextDataAccess CreateCoreText();

        IVarTableInternal TryCreateVarTable(string tableName, NameObjectCollection initialArguments);
        IVarTableImportFacade TryCreateVarTableFacade(string tableName, NameObjectCollection initialArguments);

        void DeleteTheForceTable();
        IVarTableInternal OpenTheForceTableForAppending();
        IVarTableImportFacade OpenTheForceTableFacadeForAppending();
    }
}
