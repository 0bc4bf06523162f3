/*
 * Checks whether a periphery is registered as a failsafe module and throws
 * InvalidOperationException when the expected state does not hold. A periphery counts as
 * registered when the factory can wrap it as a module and that module has failsafe information
 * attached. ValidateRegisteredTo also requires the module's own CPU to equal the CPU wrapper built
 * from the given core object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal class ModuleModelValidation : IModuleModelValidation
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public ModuleModelValidation(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory ??
                                      throw new ArgumentNullException("failsafeObjectFactory");
        }

        public void ValidateRegisteredTo(ICoreObject periphery, ICoreObject cpu)
        {
            if (periphery == null)
            {
                throw new ArgumentNullException("periphery");
            }

            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            // A factory failure and a missing failsafe information both count as not registered
            // and end in the error below.
            if (m_FailsafeObjectFactory.TryCreate<IFModule>(periphery, out var fModule) &&
                HasLinkedModuleInfo(fModule))
            {
                CheckIsLinkedTo(fModule, cpu);
                return;
            }

            ThrowError(periphery, " is not registered on FEngine side!");
        }

        public void ValidateNotRegistered(ICoreObject periphery)
        {
            if (periphery == null)
            {
                throw new ArgumentNullException("periphery");
            }

            if (m_FailsafeObjectFactory.TryCreate<IFModule>(periphery, out var fModule) &&
                HasLinkedModuleInfo(fModule))
            {
                ThrowError(periphery, " is already registered on FEngine side!");
            }
        }

        private void CheckIsLinkedTo(IFModule fModule, ICoreObject cpu)
        {
            // The CPU wrapper is built from the given core object and compared with Equals against
            // the CPU that the module reports.
            if (!m_FailsafeObjectFactory.Create<IFCpu>(cpu).Equals(fModule.FCpu))
            {
                ThrowError(fModule,
                    " is not registered on FEngine side on the Plc: " + cpu.Id);
            }
        }

        /// <summary>
        /// The message is the prefix, then the object's Id, then the given suffix, so each suffix
        /// starts with a space; both overloads build it the same way.
        /// </summary>
        private void ThrowError(ICoreObject periphery, string errorMessage)
        {
            throw new InvalidOperationException("FModule: " + periphery.Id + errorMessage);
        }

        private bool HasLinkedModuleInfo(IFModule periphery)
        {
            var fmoAsIHasAdditionalCoreObjects = (IHasAdditionalCoreObjects) periphery;
            return fmoAsIHasAdditionalCoreObjects
                       .GetAdditionalCoreObject(AdditionalCoreObjects.FailsafeInformation) != null;
        }

        private void ThrowError(IFObject periphery, string errorMessage)
        {
            throw new InvalidOperationException("FModule: " + periphery.Id + errorMessage);
        }
    }
}
