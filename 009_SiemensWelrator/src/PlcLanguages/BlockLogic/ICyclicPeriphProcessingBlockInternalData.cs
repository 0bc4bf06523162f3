namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The data of a cyclic (or peripheral processing) block that Openness gives: its cycle time and phase offset.
    /// </summary>
    internal interface ICyclicPeriphProcessingBlockInternalData
    {
        int CyclicTime { get; }

        int PhaseOffset { get; }
    }
}
