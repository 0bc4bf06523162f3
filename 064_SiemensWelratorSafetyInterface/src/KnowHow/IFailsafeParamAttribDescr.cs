using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a library parameter that is derived from the attributes of the module in HWCN
    public interface IFailsafeParamAttribDescr
    {
        /// <summary>
        /// The out value of GetValue is meaningful only when it returns true.
        /// </summary>
        string ID { get; }
        bool GetValue(IFModule module, IHwcnInfo hwcnInfo, out uint val);
        bool CheckValue(IFModule module, IHwcnInfo hwcnInfo);
    }
}
