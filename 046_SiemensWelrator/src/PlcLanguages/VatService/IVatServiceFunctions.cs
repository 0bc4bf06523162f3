using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The functions of the watch-table service that its commands, navigator and monitoring use beside IVatService: opening and closing tables, the force table, the jobs running on tables, and the command processor and online service it works with.
    /// </summary>
    internal interface IVatServiceFunctions
    {
        ICommandProcessor CommandProcessor { get; }

        ISplOnlineService OnlineService { get; }

        void SendCommandOpenWatchtable(ICoreObject watchTable, ICommand command);

        void CloseTable(ICoreObject table);

        ICoreObject GetForceTableCoreObject(ICoreObject coreObject);

        void GetTablesWithRunningModifyOrEnablePeripheryOutputJobs(IList<IVarTableInternal> varTables, out IList<IVarTable> tablesWithCbmJob, out IList<IVarTable> tablesWithEnablePeripheryOutputsJob, out IList<IVarTable> tablesWithPxJob);

        bool IsOpnsImportmode { get; }

        bool IsOpnsExportmode { get; }

        Siemens.Welrator.Lang.VatService.ApplicationServices.IUndoState UndoState { get; }

        Siemens.Welrator.PlcLanguages.VatService.Navigator.VatServiceNavigator GetOrCreateNavigator();
    }
}
