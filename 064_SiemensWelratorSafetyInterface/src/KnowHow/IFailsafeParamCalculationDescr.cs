using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a library parameter that needs calculation
    public interface IFailsafeParamCalculationDescr
    {
        /// <summary>
        /// The out value is meaningful only when the method returns true.
        /// </summary>
        bool Calculate(IFModule core, IHwcnInfo globalHwcnInfo, out uint val);
    }
}
