/*
 * Describes a library block parameter by name and type plus three descriptors for how it connects
 * to other blocks, is derived from module attributes, or is calculated.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a library parameter
    public interface IFailsafeLibBlkParamDescr
    {
        string ParamName { get; }
        FailsafeLibBlkParamType ParamType { get; }

        IFailsafeParamConnectDescr ConnectDescr { get; }         // connection descriptor
        IFailsafeParamAttribDescr AttribDescr { get;  }          // attribute descriptor
        IFailsafeParamCalculationDescr CalculationDescr { get; } // calculation descriptor
    }
}
