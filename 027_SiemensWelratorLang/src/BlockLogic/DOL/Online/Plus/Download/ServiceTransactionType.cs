namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The service transaction type values its users tell apart.
    /// </summary>
    public enum ServiceTransactionType
    {
    }
}
