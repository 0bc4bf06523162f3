/*
 * Context for the pre-convert tasks. Like the main context, it carries the CPU and a log, plus the
 * core context and the object collector. FCpu is meant to be read only after IsFCpu returns true.
 * The log always wraps the given convert info.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PreConvert
{
    internal class PreConvertContext : IConvertContext
    {
        public PreConvertContext(ICoreContext coreContext, IObjectCollector objectCollector, IUnspecificCpu cpu, IConvertInfo convertInfo)
        {
            // The core context and object collector are required. The CPU and convert info are
            // passed on unchecked, and a null CPU makes IsFCpu false.
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }
            if (objectCollector == null)
            {
                throw new ArgumentNullException(nameof(objectCollector));
            }
            CoreContext = coreContext;
            ObjectCollector = objectCollector;
            Cpu = cpu;
            Log = new ConvertLogFromIConvertInfo(convertInfo);
        }

        public ICoreContext CoreContext { get; }
        public IObjectCollector ObjectCollector { get; }
        public IUnspecificCpu Cpu { get; }
        public bool IsFCpu => Cpu is IFCpu;

        public IFCpu FCpu
        {
            get
            {
                // Throws for a standard or null CPU, so callers test IsFCpu first, as the
                // pre-convert tasks do.
                var fCpu = Cpu as IFCpu;
                if (fCpu == null)
                {
                    throw new InvalidOperationException("Call " + nameof(IsFCpu) + " before accessing it.");
                }
                return fCpu;
            }
        }

        public IConvertLog Log { get; }

        /// <summary>
        /// The object frame access the pre-convert steps read relations through (the same stateless accessor the
        /// model convert context is given).
        /// </summary>
        public IObjectFrameAccessor ObjectFrameAccessor { get; } = new ObjectFrameAccessor();
    }
}
