/*
 * One module in a slot, exposing its addresses and the operations on it: loading its information,
 * cancel, LED flash, blink, timer start, F-address assignment and online/offline comparisons.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IModule
    {
        byte  Slot { get; }

        ushort FSourceAddress { get; }

        ushort FDestinationAddress { get; }

        /// <summary>
        /// Set-only; callers can change the count but cannot read it back here.
        /// </summary>
        byte NumberOfAllFModules { set; }

        IModuleInformation LoadModuleInformation();

        bool Cancel();
    
        bool LedFlash();

        bool Blink();

        bool StartTimer();

        bool AssignFAddress();

        IOnlineOfflineComparisonResult CompareOnlineOfflineParameters(uint fParameterDataRecordIndex, uint fParCrc);

        IOnlineOfflineFBaseIdComparisonResult CompareOnlineOfflineFBaseIdParameters(uint fBaseIdParameterDataRecordIndex,
            uint fBaseIdCrc);
    }
}
