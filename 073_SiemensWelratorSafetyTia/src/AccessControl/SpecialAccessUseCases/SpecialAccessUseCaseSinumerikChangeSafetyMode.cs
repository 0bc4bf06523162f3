using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.CrossReference.Internal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.AccessControl.Helper;

namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases
{
    /// <summary>
    /// Special UMAC use case implementation,
    /// that checks if the "Siemens.MC.Sinumerik.HwConfiguration.SinumerikChangeSafetyMode" command is affecting FCpus.
    /// <para></para>
    /// In case there are affected FCpus, the UMAC check will return
    /// that the command is currently not executable.
    /// <para></para>
    /// This is caused by the problem, that the command "Siemens.MC.Sinumerik.HwConfiguration.SinumerikChangeSafetyMode"
    /// will only address the CPU part of a Sinumerik,
    /// this can lead to the situation, that a affected F-CPU is placed in Safety Mode after the command has successfully
    /// executed.
    /// </summary>
    internal class SpecialAccessUseCaseSinumerikChangeSafetyMode : SpecialAccessUseCaseBase
    {
        /// <summary>
        /// The command ID of the responsible command
        /// </summary>
        private const string ResponsibleCommand = "Siemens.MC.Sinumerik.HwConfiguration.SinumerikChangeSafetyMode";

        internal SpecialAccessUseCaseSinumerikChangeSafetyMode(IFailsafeObjectFactory failsafeObjectFactory,
            IHwcnInfo hwcnInfo)
            : base(failsafeObjectFactory, hwcnInfo)
        {
            // Empty
        }

        /// <inheritdoc />
        public override bool IsResponsible(ICommand command)
        {
            // Ordinal, case-sensitive match on the full command ID.
            return command.CommandID.Equals(ResponsibleCommand);
        }

        /// <inheritdoc />
        public override bool TryGetAffectedPlcsFromCommand(ICommand incomingCommand, out IEnumerable<IFCpu> affectedPlcs)
        {
            // Returned as a materialized list, so the Any call and later enumeration by the caller
            // do not repeat the extraction.
            affectedPlcs = ExtractFPlcsFromCommand(incomingCommand);
            return affectedPlcs.Any();
        }


        /// <summary>
        /// Extracted the affected FCpus based on the provided command
        /// </summary>
        private IEnumerable<IFCpu> ExtractFPlcsFromCommand(ICommand command)
        {
            var foundFCpus = new List<IFCpu>();

            // Without command objects nothing is found and the check reports no affected F-CPUs.
            if (command.CommandObjects == null)
            {
                return foundFCpus;
            }
            
            foreach (var commandObject in command.CommandObjects)
            {
                // Objects without a core object or without an F-CPU are skipped, so one
                // unresolvable object does not stop the others.
                if (!TryGetCoreObjectFromCommandObject(commandObject, out var coreObject) ||
                    !TryGetFCpuFromSinumerik(coreObject, out var fCpu))
                {
                    continue;
                }

                // No de-duplication: two command objects resolving to the same F-CPU add it twice.
                foundFCpus.Add(fCpu);
            }

            return foundFCpus;
        }

        /// <summary>
        /// Tries to get the IF-CPU from the provided device
        /// </summary>
        /// <returns>
        /// True in case the fCpu could be retrieved from the provided device,
        /// otherwise false
        /// </returns>
        private bool TryGetFCpuFromSinumerik(ICoreObject device, out IFCpu fCpu)
        {
            // First test if the command has been created using the controller 
            if (FailsafeObjectFactory.TryCreate(device, out fCpu))
            {
                // The device itself takes precedence; its linked logical elements are only
                // searched when it is not an F-CPU.
                return true;
            }

            // In case normal core object activation did not work
            // try to check the linked logical elements
            var linkedLogicalElements =
                device.TryGetLinkedObjects(HWObjectData.LogicalElements);

            if (linkedLogicalElements == null)
            {
                // No linked logical elements means no F-CPU for this device.
                return false;
            }

            // Check all linked core objects for a mapped F-CPU
            foreach (ICoreObject linkedLogicalElement in linkedLogicalElements)
            {
                // The first linked element that yields an F-CPU wins; later elements are not
                // examined.
                if (FailsafeObjectFactory.TryCreate(linkedLogicalElement, out fCpu))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
