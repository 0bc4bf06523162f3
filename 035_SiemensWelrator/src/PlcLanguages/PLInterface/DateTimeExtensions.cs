namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The date time extensions of the PLC languages (named by PlusDownloadProvider).
    /// </summary>
    public class DateTimeExtensions
    {
    }
}
