/*
 * Models a CPU communication instance block that serves as both its own plain block and its own
 * coded block. The partner properties therefore return this same object and always report the
 * partner as present.
 */
using Siemens.Automation.ObjectFrame.MetaEditingCore;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Compatibility;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    class CpuCommunicationInstance : FFrameLogicBlock, IFPlainBlock<IFCodedBlock>, IFCodedBlock<IFPlainBlock>,
        IFCpuComInstanceBlock
    {
        public CpuCommunicationInstance(FunctionalBlockData functionalBlockData) : base(functionalBlockData)
        {
        }
      
        public IFCodedBlock CodedBlock { get { return this; } }
        /// <summary>
        /// Left empty: both link ends are this instance, so there is no partner link to reset.
        /// </summary>
        public void InvalidateLinks()
        {
        }
        public bool HasCodedBlock { get { return true; } }
        public IFPlainBlock PlainBlock { get { return this; } }
        public bool HasPlainBlock { get { return true; } }
    }
}
