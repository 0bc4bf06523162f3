/*
 * Optimize service for non-classic controllers. It declares only a constructor, which passes the
 * MDD properties unchanged to the base type, so all of its behaviour comes from the base.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.SwTarget.Base;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServicePlusOptimize : 
        MddServiceOptimize,
        IMDDPlusServiceOptimize
    {
        /// <summary>
        /// Constructs a new MDD-Service for 800, 1200, 1500 and software
        /// </summary>
        /// <param name="mddProperties"></param>
        internal MddServicePlusOptimize(IMddProperties mddProperties) 
            : base(mddProperties)
        {}
    }
}
