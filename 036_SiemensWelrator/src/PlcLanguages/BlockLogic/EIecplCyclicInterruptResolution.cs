namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The resolution of cyclic interrupt times a target's device description gives
    /// (<see cref="IMDDPlusServiceEdit.CyclicInterruptResolution"/>): 1 is microseconds, 0 milliseconds.
    /// </summary>
    public enum EIecplCyclicInterruptResolution
    {
        iecplCirUsec = 1,
    }
}
