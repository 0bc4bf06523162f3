// Stands in for the host framework's Siemens.Automation.FrameApplication interface ITaskCardService, as the PLC languages name it:
// the palettes of the task cards, found by id, and the dynamic ones shown on request.
namespace Siemens.Automation.FrameApplication
{
    public interface ITaskCardService
    {
        IViewFrame[] FindPalettes(string paletteId);

        IViewFrame[] FindApplicationPalettes(string taskCardName);

        bool ExistDynamicPalette(string paletteId);

        IViewFrame ShowDynamicPalette(string paletteId);
    }
}
