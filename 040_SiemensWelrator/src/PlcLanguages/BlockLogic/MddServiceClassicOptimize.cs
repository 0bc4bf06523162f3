/*
 * Classic-controller variant of the optimize service. It declares only a constructor, which passes
 * the MDD properties unchanged to the base type.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.SwTarget.Base;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServiceClassicOptimize : 
        MddServiceOptimize,
        IMDDClassicServiceOptimize
    {
        internal MddServiceClassicOptimize(IMddProperties mddProperties) 
            : base(mddProperties)
        {}
    }
}
