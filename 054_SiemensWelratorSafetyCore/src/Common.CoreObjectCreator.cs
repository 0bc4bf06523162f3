using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Serialization;
using Siemens.Welrator.Lang.Model.Column.MetaData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Helper class for creating core runtime groups and runtime group communications.
    /// </summary>
    internal class CoreObjectCreator : ICoreObjectCreator
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        internal CoreObjectCreator(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }


        /// <summary>
        /// Creates the core runtime group info.
        /// </summary>
        /// <param name="cpu">
        /// The CPU.
        /// </param>
        /// <param name="runtimegroupName">
        /// Name of the runtimegroup.
        /// </param>
        public IFRuntimegroup CreateCoreRuntimegroupInfo(IFCpu cpu, string runtimegroupName)
        {
            if (cpu == null) throw new ArgumentNullException("cpu");

            IFRuntimegroup runtimegroup = null;

            // Create new
            int runtimegroupID = GetFreeRuntimegroupID(cpu);
            ICoreObject runtimegroupsContainer = cpu.GetAdditionalCoreObject(AdditionalCoreObjects.RUNTIMEGROUPS);

            // The new info object is created inside the CPU's runtime group container.
            ICoreObject runtimegroupInfo = RuntimegroupInfo.CreateInstance(cpu.ExtractEncapsulatedCoreObject().Context, runtimegroupsContainer);

            if (runtimegroupInfo != null)
            {
                // If the factory cannot wrap the object, null is returned even though the info
                // object was created and named below.
                if (m_FailsafeObjectFactory.TryCreate(runtimegroupInfo, out runtimegroup))
                {
                    runtimegroup.RuntimegroupID = runtimegroupID;
                }

                // The name is set on the core object whether or not wrapping succeeded.
                var coreAttributes = runtimegroupInfo.GetCoreAttributes(true);

                if (coreAttributes != null)
                {
                    coreAttributes.Name = runtimegroupName; 
                }   
            }

            return runtimegroup;
        }

        /// <summary>
        /// Adds the runtime group communication.
        /// </summary>
        /// <param name="runtimegroup">
        /// The runtime group.
        /// </param>
        /// <param name="communicationDb">
        /// The communication data block.
        /// </param>
        /// <exception cref="System.ArgumentNullException">runtimegroup</exception>
        public IFRuntimegroupCommunication AddRuntimegroupCommunication(IFRuntimegroup runtimegroup, IFSharedDataBlock communicationDb)
        {
            if (runtimegroup == null) throw new ArgumentNullException("runtimegroup");

            var parent = ((IFObject) runtimegroup).ExtractEncapsulatedCoreObject();

            if (parent != null)
            {
                IFRuntimegroupCommunication runtimegroupCommunication;

                // An existing communication object is reused and only its block replaced, so
                // repeated calls never add a second one.
                if (runtimegroup.HasCommunication)
                {
                    // Get existing.
                    runtimegroupCommunication = runtimegroup.Communication;
                }
                else
                {
                    // Create new.
                    var communicationInfo = RuntimegroupCommunicationInfo.CreateInstance(parent.Context, parent);

                    runtimegroupCommunication = m_FailsafeObjectFactory.Create<IFRuntimegroupCommunication>(communicationInfo);
                }

                runtimegroupCommunication.SetCommunicationBlock(communicationDb);

                return runtimegroupCommunication;
            }

            // Returns null when the group has no core object behind it.
            return null;

            
        }

        
        /// <summary>
        /// Gets a runtime group ID that is not used yet by the specified CPU.
        /// </summary>
        /// <param name="cpu">
        /// The CPU.
        /// </param>
        private int GetFreeRuntimegroupID(IFCpu cpu)
        {
            // Collects the IDs in use so the lowest free positive one can be picked.
            var usedRtgIds = new System.Collections.Generic.List<int>(2);

            foreach (var rt in cpu.FailsafeProgram.Runtimegroups)
            {
                usedRtgIds.Add(rt.RuntimegroupID);
            }

            // IDs start at 1; gaps are filled first, e.g. used IDs 1 and 3 give 2, and none used
            // gives 1.
            int freeRuntimegroupID = 1;

            while (usedRtgIds.Contains(freeRuntimegroupID))
            {
                freeRuntimegroupID++;
            }

            return freeRuntimegroupID;
        }
    }
}
