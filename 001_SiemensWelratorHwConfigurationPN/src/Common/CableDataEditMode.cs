namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Picks which cable value the user edits, the line length or the signal delay time.
    /// </summary>
    internal enum CableDataEditMode
    {
        LineLength = 0,
        /// <summary>The line length is given (the edit mode driven by the line length value).</summary>
        LineLengthValueDriven = LineLength,
        SignalDelayTime = 1
    }
}
