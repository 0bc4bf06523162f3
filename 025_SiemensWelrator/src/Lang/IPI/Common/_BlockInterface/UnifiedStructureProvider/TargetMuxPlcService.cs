using System;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.Common._BlockInterface.UnifiedStructureProvider
{
    /// <summary>
    /// The multiplexing service of the PLC of one structure target (one per target, kept by
    /// <see cref="TargetMuxPlcServiceFactory"/>).
    /// </summary>
    internal sealed class TargetMuxPlcService : ITargetMuxPlcService
    {
        public TargetMuxPlcService(IStructureTarget target)
        {
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public IStructureTarget Target { get; }
    }
}
