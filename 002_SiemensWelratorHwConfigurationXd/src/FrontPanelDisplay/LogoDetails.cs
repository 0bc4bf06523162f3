/*
 * Mutable value type that holds a logo's origin and its maximum width and height.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    internal struct LogoDetails
    {
        internal int OriginX;

        internal int OriginY;

        internal int MaxLogoWidth;

        internal int MaxLogoHeight;
    }
}
