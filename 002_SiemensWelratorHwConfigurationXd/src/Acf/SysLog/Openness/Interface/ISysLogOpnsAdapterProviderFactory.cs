
/*
 * Creates an ISysLogOpnnessAdapter through a parameterless method.
 */
using IConfigObject = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface
{
    interface ISysLogOpnsAdapterProviderFactory
    {
        ISysLogOpnnessAdapter CreatePropertyAdapterProvider();
    }
}
