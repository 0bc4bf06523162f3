/*
 * The overloaded Create builds password data access either from a configured submodule or from a
 * submodule's type info, and the type-info version offers only the algorithm version.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    internal interface ICpuDisplayPasswordDataAccessFactory
    {
        ICpuDisplayPasswordConfigObjectDataAccess Create(IConfigBase displaySubModule);

        ICpuDisplayPasswordConfigObjectTypeDataAccess Create(IConfigObjectTypeInfo displaySubModuleTypeInfo);
    }
}
