namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// The buffer in which the cross-reference's model analyzers of the PLC languages keep the notifications
    /// they are given until they are analyzed.
    /// </summary>
    public class IecplXRefAnalyzerNotificationBuffer
    {
    }
}
