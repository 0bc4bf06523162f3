/*
 * Builds the safety software information for a plus safety CPU. It checks the caller's identifier
 * against the attached persistence, looks the object up in the core context and wraps it as an
 * F-CPU. Classic CPUs are rejected. The signature service then calculates the functional
 * signatures, which are returned with the actual and expected hardware configuration values and a
 * group tree built from the program block folder. The services obtained through Resolve are the
 * three that OnPostAttach registers.
 */
namespace Siemens.Welrator.Safety.Core.SafetyClient
{
    using System;

    using Siemens.Automation.ObjectFrame;

    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SafetyClient;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Provides multi safe client with safety software information based on an implicit calculation of functional signatures.
    /// </summary>
    public class SafetySoftwareInformationProvider : AbstractDlc, ISafetySoftwareInformationProvider
    {
        private SafetySoftwareInformationProvider()
        {
        }

        /// <summary>
        /// Gets the F-safety software information of an f-plc
        /// </summary>
        /// <param name="controllerTargetIdentifierData">The identifier of the controller.</param>
        /// <returns>F-safety software information.</returns>
        public SafetySoftwareInformationData GetSafetySoftwareSignatureInformation(
            TargetObjectIdentifierData controllerTargetIdentifierData)
        {
            if(controllerTargetIdentifierData == null)
            {
                throw new ArgumentNullException(nameof(controllerTargetIdentifierData));
            }

            // Throws InvalidOperationException if the persistence id differs, if no object has
            // that id, or if the object cannot be wrapped as an F-CPU.
            IFCpu fcpu = ResolveFCpu(controllerTargetIdentifierData);

            // This check runs before any signature calculation, so a classic CPU costs no service
            // work.
            if(!fcpu.TypeInformation.IsPlus)
            {
                throw new InvalidOperationException(
                    "SafetySoftwareInformationProvider must not be used for classic plcs.");
            }

            IFunctionalSignatures functionalSignatures =
                Resolve<IFailsafeSignatureService>().CalculateFunctionalSignatures(fcpu, true);

            // Each value is converted with ToString and tagged with its parameter kind. There are
            // six pairs: the overall, software, hardware and communication address signatures,
            // then the actual and expected hardware configuration values.
            return new SafetySoftwareInformationData(
                CollectGroups(fcpu.ProgamBlockFolder),
                new[]
                {
                    new Tuple<SafetySoftwareInformationDataParameters, string>(
                        SafetySoftwareInformationDataParameters.FuSaSigna,
                        functionalSignatures.FunctionalOverallSignature.ToString()),
                    new Tuple<SafetySoftwareInformationDataParameters, string>(
                        SafetySoftwareInformationDataParameters.FuSwSigna,
                        functionalSignatures.FunctionalSoftwareSignature.ToString()),
                    new Tuple<SafetySoftwareInformationDataParameters, string>(
                        SafetySoftwareInformationDataParameters.FuHwSigna,
                        functionalSignatures.FunctionalHardwareSignature.ToString()),
                    new Tuple<SafetySoftwareInformationDataParameters, string>(
                        SafetySoftwareInformationDataParameters.FcABonsa,
                        functionalSignatures.CommunicationAdressSignature.ToString()),
                    new Tuple<SafetySoftwareInformationDataParameters, string>(
                        SafetySoftwareInformationDataParameters.HWCCActu,
                        fcpu.HWCCActual.ToString()),
                    new Tuple<SafetySoftwareInformationDataParameters, string>(
                        SafetySoftwareInformationDataParameters.HWCCExpe,
                        fcpu.HWCCExpected.ToString())
                });
        }

        /// <summary>
        /// These registrations cover all the services this class resolves: persistence for the id
        /// check, context for the object lookup, and the signature service for the calculation.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ICorePersistence>(Dlcs.CorePersistence);
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
        }

        private IFCpu ResolveFCpu(TargetObjectIdentifierData controllerTargetIdentifierData)
        {
            // The identifier must come from the same persistence this instance is attached to;
            // otherwise its object id would be looked up in a different store.
            Guid requiredPersistenceId = Resolve<ICorePersistence>().Id;

            Guid providedPersistenceid = controllerTargetIdentifierData.PersistanceId;

            if(requiredPersistenceId != providedPersistenceid)
            {
                throw new InvalidOperationException(
                    "Provided persistance id does not match used persistance id.");
            }

            // A null result means no object with this id exists in the current context; the check
            // below turns that into an exception.
            ICoreObject coreObject = Resolve<ICoreContext>()
                .LookupInstance(controllerTargetIdentifierData.ObjectId);

            if(coreObject == null)
            {
                throw new InvalidOperationException(
                    string.Format("coreobject with id {0} was not found.", controllerTargetIdentifierData.ObjectId));
            }

            // TryCreate reports failure through its return value, so a failed wrap becomes an
            // explicit exception that names the object id.
            if(!FailsafeObjectFactory.TryCreate(coreObject, out IFCpu fcpu))
            {
                throw new InvalidOperationException(
                    string.Format(
                        "failed to create f-object for object id:{0}", controllerTargetIdentifierData.ObjectId));
            }

            return fcpu;
        }

        private Group CollectGroups(IFolder root)
        {
            // Builds the tree recursively from the given folder, calling the builder through its
            // IFolderTreeBuilder interface.
            return ((IFolderTreeBuilder)new FolderTreeBuilder()).BuildTreeRecursive(root);
        }
    }
}
