namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>The variables of one OAM (S7 online) request: the raw request sent and the raw result received.</summary>
    public interface IOamVariableContainer
    {
        byte NumberOfVariables { get; set; }

        byte[] RawRequestBuffer { get; set; }

        /// <summary>The buffer the result is read into (its size limits the result).</summary>
        byte[] RawResultBuffer { get; set; }
    }
}
