/*
 * Looks up a virtual submodule by its module and submodule position numbers, for the local slave
 * or not.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Linq.Expressions;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface IAcfIDevice
    {
        IConfigBase GetVirtualSubmodule(bool forLocalSlave, int virtualModulePositionNumber, int virtualSubmodulePositionNumber);
    }
}
