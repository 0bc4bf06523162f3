namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Internal interface for instances.
    /// </summary>
    internal interface ISCLOpennessInstance : ISCLOpennessOperand
    {
        /// <summary>
        /// True if "CallWithType" has been used.
        /// </summary>
        bool CallWithType { get; }
    }
}
