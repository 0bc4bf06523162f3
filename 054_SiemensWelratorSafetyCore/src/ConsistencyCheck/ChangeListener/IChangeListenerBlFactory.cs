using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    /// <summary>
    /// Every object this factory creates is bound to exactly one IFCpu, so each CPU needs its own
    /// set of listeners and collectors.
    /// </summary>
    internal interface IChangeListenerBlFactory
    {
        /// <summary>
        /// The notificator is created per CPU, so FProgramChanged only covers the program of the
        /// CPU passed here.
        /// </summary>
        IOverallSignatureNotificator CreateOverallSignatureNotificator(IFCpu cpu);
        /// <summary>
        /// Gets the create failsafe object listener.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        IFailsafeOverallSignatureListener CreateFailsafeObjectListener(IFCpu cpu);
        /// <summary>
        /// Gets the used FObject collector, used at inconsistency detection in IO-Wiring in failsafe worlds. 
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        IUsedObjectsCollector CreateUsedFObjectsCollector(IFCpu cpu);

        /// <summary>
        /// This is the collector used for restoring. On top of the plain collector it exposes the
        /// global constants and the blocks whose tag references could not be resolved.
        /// </summary>
        IRestoringUsedObjectsCollector CreateRestoringUsedFObjectsCollector(IFCpu cpu);
        /// <summary>
        /// Gets the used true objects collector.
        /// </summary>
        IUsedObjectsCollector CreateAllUsedObjectsCollector(IFCpu cpu, IEnumerable<IPlainTree> fMakeTrees);

        /// <summary>
        /// Gets the used true objects collector.
        /// </summary>
        IUsedObjectsCollector CreateAllUsedObjectsCollector(IEnumerable<IPlainTree> fMakeTrees, IUsedObjectsCollector usedFObjectsCollector);

        /// <summary>
        /// The reader exposes its result sets next to Read, so the sets only reflect saved know-how
        /// data after Read has run.
        /// </summary>
        IUsedObjectsReader CreateUsedObjectsReader(IFCpu cpu);
    }
}
