/*
 * Factory contract returning default name creators for an F-CPU. Every method yields an
 * IDefaultName whose GetDefaultname supplies the multi-language name. Only the cyclic interrupt
 * creator also takes a number.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
    internal interface IDefaultNameFactory
    {
        IDefaultName CreateMainSafetyNameCreator(IFCpu fcpu, BlockClass blockType);

        IDefaultName CreateMainSafetyIdbNameCreator(IFCpu fcpu);

        IDefaultName CreateBlockNameCreator(IFCpu fcpu, BlockClass blockType);

        IDefaultName CreateCyclicInterruptCreator(IFCpu fcpu, int number, BlockClass blockType);

        IDefaultName CreateFOBCreator(IFCpu fcpu);

        IDefaultName CreateRuntimegroupNameCreator(IFCpu fcpu);
    }
}
