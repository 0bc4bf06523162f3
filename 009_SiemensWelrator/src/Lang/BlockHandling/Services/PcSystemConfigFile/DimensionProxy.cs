/*
 * Exposes an array dimension's lower and upper bounds to the hardware-configuration interface by
 * forwarding both reads to the wrapped dimension.
 */
namespace Siemens.Welrator.Lang.BlockHandling.Services.PcSystemConfigFile
{
    internal class DimensionProxy : Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile.IDimensionProxy
    {
        private readonly Siemens.Welrator.PlcLanguages.Public.BlockInterface.IDimension dimension;

        public DimensionProxy(PlcLanguages.Public.BlockInterface.IDimension d) { dimension = d; }

        public int LowerBound => dimension.LowerBound;
        public int UpperBound => dimension.UpperBound;
    }
}
