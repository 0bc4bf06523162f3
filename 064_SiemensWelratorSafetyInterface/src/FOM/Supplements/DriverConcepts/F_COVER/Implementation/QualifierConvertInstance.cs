/*
 * Pairs one qualifier convert multi-instance from the compile interface with the cover channels it
 * serves; both values are set once in the constructor.
 */
using System.Collections.Generic;
using Siemens.Welrator.Hwcn.Cfg.Interface.Model;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    internal class QualifierConvertInstance : IQualifierConvertInstance
    {
        public QualifierConvertInstance(ICompileInterfaceMember qAnalogMultiInstance,
            IEnumerable<ICoverChannelCriteria> coverChannelCriterias)
        {
            MultiInstance = qAnalogMultiInstance;
            // The sequence is kept as given rather than copied, so a lazy source is evaluated
            // again each time Channels is enumerated.
            Channels = coverChannelCriterias;
        }

        public IEnumerable<ICoverChannelCriteria> Channels { get; }

        public ICompileInterfaceMember MultiInstance { get; }
    }
}
