// Stands in for the host framework's Siemens.Automation.FrameApplication interface IGlobalTaskCardService, as the PLC
// languages name it: the task card area shared by all editors.
namespace Siemens.Automation.FrameApplication
{
    public interface IGlobalTaskCardService
    {
        /// <summary>Makes the palette of the id the one shown in the global task card area.</summary>
        void SwitchToPalette(string paletteId);
    }
}
