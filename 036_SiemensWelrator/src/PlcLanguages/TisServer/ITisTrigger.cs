namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// The tis trigger of the PLC languages (implemented or extended by ITisClassicTrigger).
    /// </summary>
    public interface ITisTrigger
    {
        TriggerMode Mode { get; }

        int WaitTime { get; }

        TriggerEvent Event { get; }

        ITisCodeAddress CodeAddress { get; }

        ITisDataAddress DataAddress { get; }

        TisResult SetMode(TriggerMode mode, int waitTime);

        TisResult SetEvent(TriggerEvent triggerEvent);

        TisResult SetCodeAddress(ITisCodeAddress codeAddress);

        TisResult SetDataAddress(ITisDataAddress dataAddress);
    }
}
