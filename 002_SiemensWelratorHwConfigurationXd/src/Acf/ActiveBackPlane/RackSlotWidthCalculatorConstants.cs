/*
 * Holds two string keys: a module device-item-width action name and a rack argument name.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    internal static class RackSlotWidthCalculatorConstants
    {
        internal const string SetModuleDeviceItemWidth = @"SetModuleDeviceItemWidth";
        internal const string RackArgument = @"Rack";
    }
}
