using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    /// <summary>
    /// The internal side of an online block of a classic PLC (implemented by OnlineClassicCodeBlock and
    /// OnlineClassicDataBlock): updating it from the PLC's block and resetting its compare state.
    /// </summary>
    public interface IClassicOnlineBlockInternal
    {
        void UpdateLibraryInstance(IInitializationData postponedBlock);

        void UpdateLibraryInstance(IOamBlock oamBlock);

        void UpdateInstance(IOamBlock oamBlock);

        void ResetCompareState();
        int Read(Siemens.Automation.OnlineAccess.OnlineInterface.OamBlockReadFlags oamReadFlags);
    }
}
