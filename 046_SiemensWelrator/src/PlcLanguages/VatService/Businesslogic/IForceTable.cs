namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// A force table of the watch-table service: it links its lines to the force-status table of the device and keeps the offline force job up to date.
    /// </summary>
    internal interface IForceTable
    {
        void TryToLinkLineToForceStatusTable(VarLine line);

        void TryToLinkAllLinesToForceStatusTable();

        void UpdateOfflineForceJob();
    }
}
