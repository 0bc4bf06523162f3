/*
 * Collects the data blocks of the system concept for one F-CPU. These are the control and
 * frame-logic instance blocks of every runtime group, the instance data block of every F-module
 * and the cover instance block of each of its channels. They also include the instance block of
 * each communication that has a cover instance. Blocks go into a hash set, so a block reached
 * twice appears once, and enumeration order need not follow the order of addition.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
    internal class CodedSystemConceptDataBlocksProviderPlugin : ISystemConceptDataBlocksProviderPlugin {
        public IEnumerable<IFDataBlock> GetSystemConceptDataBlocks(IFCpu fCpu) {
            ISet<IFDataBlock> dataBlocks = new HashSet<IFDataBlock>();
            fCpu.FailsafeProgram.Runtimegroups.ForEach(t => AddControlBlocks(t, dataBlocks));
            AddCoverIdbs(fCpu, dataBlocks);
            return dataBlocks;
        }

        private void AddCoverIdbs(IFCpu fCpu, ISet<IFDataBlock> dataBlocks) {
            foreach (IFModule fModule in fCpu.FModules) {
                dataBlocks.Add(fModule.Idb);
                foreach (IFChannel channel in fModule.FChannels) {
                    // Each channel adds the cover instance block of its driver concept channel,
                    // alongside the module's own Idb added above.
                    dataBlocks.Add(channel.GetDriverConceptChannel().CoverInstance.Block);
                }
            }
            foreach (IFCommunication fCommunication in fCpu.FCommunications) {
                if (fCommunication.HasCommunicationCoverInstance) {
                    // The instance's FBlock is cast to an instance data block. A block of any
                    // other type makes the cast throw InvalidCastException.
                    dataBlocks.Add(((IFInstanceDataBlock)fCommunication.Instance.FBlock));
                }
            }
        }

        private void AddControlBlocks(IFRuntimegroup fRuntimegroup, ISet<IFDataBlock> dataBlocks) {
 
                // Each instance is added only when its Has flag is set, so a runtime group
                // contributes only the blocks it actually has.
                if (fRuntimegroup.ControlBlocks.HasControl1Instance) {
                    dataBlocks.Add(fRuntimegroup.ControlBlocks.Control1Instance);
                }
                if (fRuntimegroup.ControlBlocks.HasControl2Instance) {
                    dataBlocks.Add(fRuntimegroup.ControlBlocks.Control2Instance);
                }
                if (fRuntimegroup.ControlBlocks.HasControlDInstance) {
                    dataBlocks.Add(fRuntimegroup.ControlBlocks.ControlDInstance);
                }
                if (fRuntimegroup.FrameLogicBlocks.HasCtrlRtInstance) {
                    dataBlocks.Add(fRuntimegroup.FrameLogicBlocks.CtrlRtInstance);
                }
                if (fRuntimegroup.FrameLogicBlocks.HasFEtLIInstance) {
                    dataBlocks.Add(fRuntimegroup.FrameLogicBlocks.FEtLIInstance);
                }
                    
           
        }
    }
}
