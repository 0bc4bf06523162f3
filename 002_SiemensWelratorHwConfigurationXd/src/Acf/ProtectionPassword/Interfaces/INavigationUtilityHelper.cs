/*
 * Declares navigation from a CPU to its submodule of a given subtype and to its PcCommon object.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    internal interface INavigationUtilityHelper
    {
        IConfigObject GetSubModule(IConfigObject cpu, string subType);
        IConfigObject GetPcCommon(IConfigObject cpu);
    }
}
