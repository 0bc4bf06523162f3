namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The service transaction type values its users tell apart.
    /// </summary>
    public enum ServiceTransactionType
    {
        SERVICE_TRANSACTION_SEQUENCE,
        PartialDownload,
        ModifyObject,
        SERVICE_TRANSACTION_DELETE_SEQUENCE,
        SERVICE_TRANSACTION_TRANSACTION,
        SerialSequenceVoidObject,
        ConnectionDeleteOffline,
        DeleteObject,
        DownloadObject,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        cDeleteTrans = 9,
        // The head of a delete sequence (begun on the PLC program folder, as the stop download's delete sequence is).
        DeleteHead = SERVICE_TRANSACTION_DELETE_SEQUENCE,
    }
}
