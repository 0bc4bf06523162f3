/*
 * Gets and sets the update time mode of a core object as a raw byte, not an enum.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    public interface IUpdateTimeModeAttributeHelper
    {
        byte GetUpdateTimeMode(ICoreObject coreObject);

        void SetUpdateTimeMode(ICoreObject coreObject, byte value);
    }
}
