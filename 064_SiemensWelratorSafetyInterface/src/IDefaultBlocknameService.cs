/*
 * Produces default multi-language names for main safety blocks and their instance data blocks,
 * cyclic interrupts, FOB blocks, runtime groups and general blocks. Each method takes a parent
 * core object or an IFCpu as context, and some also take a block class.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    public interface IDefaultBlocknameService
    {
        MultiLanguageString GetDefaultMainSafetyName(ICoreObject parent, BlockClass blockType);

        MultiLanguageString GetDefaultMainSafetyName(IFCpu fcpu, BlockClass blockType);

        MultiLanguageString GetDefaultMainSafetyIdbName(IFCpu parent);

        /// <summary>
        /// The only method with an extra int number next to the parent and block class.
        /// </summary>
        MultiLanguageString GetDefaultCyclicInterruptName(ICoreObject parent, int number, BlockClass blockType);

        MultiLanguageString GetDefaultFOBName(ICoreObject parent);

        MultiLanguageString GetDefaultRuntimegroupName(ICoreObject controllerTarget);

        MultiLanguageString GetDefaultRuntimegroupName(IFCpu fCpu);

        MultiLanguageString GetDefaultBlockname(ICoreObject parent, BlockClass blockType);
    }
}
