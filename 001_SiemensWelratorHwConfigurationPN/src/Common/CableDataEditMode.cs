namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Picks which cable value the user edits, the line length or the signal delay time.
    /// </summary>
    internal enum CableDataEditMode
    {
        LineLength = 0,
        SignalDelayTime = 1
    }
}
