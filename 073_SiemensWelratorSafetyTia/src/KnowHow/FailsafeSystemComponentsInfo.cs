/*
 * A dictionary from FailsafeSystemComponent to IComponentInfo, with one named property per
 * component that reads the matching entry through the indexer. Each component must be added before
 * its property is read, because the dictionary indexer throws KeyNotFoundException for a missing
 * key.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class FailsafeSystemComponentsInfo : Dictionary<FailsafeSystemComponent, IComponentInfo>, IFailsafeSystemComponentsInfo
    {
        #region IFailsafeSystemComponentsInfo Members

        public IComponentInfo CodedBlockParameterHandling => this[FailsafeSystemComponent.CodedBlockParameter];

        public IComponentInfo JumpLabelCorrection => this[FailsafeSystemComponent.JumpLabelCorrection];

        public IComponentInfo PropagationHandling => this[FailsafeSystemComponent.Propagation];

        public IComponentInfo GlobalDataHandling => this[FailsafeSystemComponent.GlobalData];

        public IComponentInfo MulticallHandling => this[FailsafeSystemComponent.Multicall];

        public IComponentInfo DSignatureHandling => this[FailsafeSystemComponent.DSignature];

        #endregion
    }
}
