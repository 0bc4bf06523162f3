/*
 * Mutable value type describing a logo frame: its width, height and frame type name.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    internal struct LogoFrameDetails
    {
        internal int Width;

        internal int Height;

        internal string FrameType;
    }
}
