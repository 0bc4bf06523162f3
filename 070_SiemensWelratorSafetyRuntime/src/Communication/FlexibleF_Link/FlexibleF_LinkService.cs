/*
 * Provides the entry points for creating, changing and removing flexible F-link communications.
 * The structural work goes to objects built by a factory that is registered when the service is
 * attached. Every operation asks that factory for a fresh adder, remover, updater or synchronizer,
 * and UDT or direction changes are followed by a synchronizer run that also keeps know-how
 * protection locked. Name checks and unique names come from a communication model that is created
 * on first use and cached. GUID changes only touch the communication object, and receivers cannot
 * get a new random GUID.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Communication;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Factory;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link
{
    internal class FlexibleF_LinkService : AbstractDlc, IFlexibleF_LinkService
    {
        private IFCommunicationModel m_FCommunicationModel;
        /// <summary>
        /// Message of the InvalidOperationException thrown by CreateNewCommunicationGuid for a
        /// receiver.
        /// </summary>
        public const string OnlySenderShouldCreateNewGuidsExceptionMessage = "Only sender should create new guids";

        private FlexibleF_LinkService()
        {
        }

        /// <summary>
        /// The factory can only be resolved after this registration, so every operation below
        /// requires the service to be attached first.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFlexibleF_LinkServiceFactory, FlexibleF_LinkServiceFactory>();
        }

        protected IFlexibleF_LinkServiceFactory FlexibleFLinkServiceFactory =>
            Resolve<IFlexibleF_LinkServiceFactory>();

        public IFCommunication CreateFCommunication(IFCpu fCpu, string communicationName, int timeout,
            Direction direction,
            Guid uuid)
        {
            // The adder's Create takes uuid before direction, the reverse of this method's
            // parameter order.
            return FlexibleFLinkServiceFactory.CreateCommunicationAdder(fCpu)
                .Create(fCpu, communicationName, timeout, uuid, direction);
        }

        public void Add(IFCommunication communication, IUdt udt)
        {
            if (communication == null)
            {
                throw new ArgumentNullException(nameof(communication));
            }

            if (udt == null)
            {
                throw new ArgumentNullException(nameof(udt));
            }

            // Uses the communication's own CPU to build the adder's block-number finder.
            FlexibleFLinkServiceFactory.CreateCommunicationAdder(communication.FCpu).Add(communication, udt);
        }

        public void Remove(IFCommunication communication)
        {
            FlexibleFLinkServiceFactory.CreateCommunicationRemover().Remove(communication);
        }

        public void Synchronize(IFCpu cpu, bool verifyUdtCommunicationCapability)
        {
            FlexibleFLinkServiceFactory.CreateCommunicationSynchronizer(cpu).Synchronize(verifyUdtCommunicationCapability);
        }

        /// <summary>
        /// An invalid name is not rejected but replaced by a unique name the model derives from it.
        /// The final name is stored on the communication before the cover instance name is updated
        /// to match it.
        /// </summary>
        public void UpdateCommunicationName(IFCommunication fCommunication, string name)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (VerifyCommunicationName(fCommunication.FCpu, name) != NameVerificationResult.Valid)
            {
                name = FCommunicationModel.GetUniqueComminicationName(fCommunication.FCpu, name);
            }

            fCommunication.CommunicationName = name;
            FlexibleFLinkServiceFactory.CreateCommunicationUpdater().UpdateCoverInstanceName(fCommunication);
        }

        private NameVerificationResult VerifyCommunicationName(IFCpu fCpu, string name)
        {
            return FCommunicationModel.VerifyCommunicationName(fCpu, name);
        }

        private IFCommunicationModel FCommunicationModel =>
            m_FCommunicationModel ??
            (m_FCommunicationModel = Resolve<IInterfaceCommonFactory>().CreateCommunicationModel());

        /// <summary>
        /// The UDT link is changed before synchronizing, so the synchronizer regenerates the cover
        /// against the new UDT.
        /// </summary>
        public void ChangeCommunicationUdt(IFCommunication fCommunication, IUdt udt)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            if (udt == null)
            {
                throw new ArgumentNullException(nameof(udt));
            }

            FCommunicationModel.AddLinkToUdt(fCommunication, udt);
            
            SynchronizeAndEnsureLockedKhp(fCommunication);
        }

        /// <summary>
        /// Enum.IsDefined rejects a value outside Direction's declared members, such as an
        /// arbitrary cast integer, before the communication is changed.
        /// </summary>
        public void ChangeCommunicationDiretion(IFCommunication fCommunication, Direction direction)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            if (!Enum.IsDefined(typeof(Direction), direction))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(direction), (int) direction,typeof(Direction));
            }

            fCommunication.Direction = direction;

            SynchronizeAndEnsureLockedKhp(fCommunication);
        }

        /// <summary>
        /// Only a receiver is refused; any other direction gets a random GUID. No synchronization
        /// follows.
        /// </summary>
        public void CreateNewCommunicationGuid(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            if (fCommunication.Direction == Direction.Receiver)
            {
                throw new InvalidOperationException(OnlySenderShouldCreateNewGuidsExceptionMessage);
            }

            fCommunication.CommunicationGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Sets any GUID for any direction, including a receiver, with no synchronization.
        /// </summary>
        public void ChangeCommunicationGuid(IFCommunication fCommunication, Guid guid)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            fCommunication.CommunicationGuid = guid;
        }

        /// <summary>
        /// Builds a synchronizer for the communication's CPU and runs it for this single
        /// communication.
        /// </summary>
        private void SynchronizeAndEnsureLockedKhp(IFCommunication fCommunication)
        {
            FlexibleFLinkServiceFactory.CreateCommunicationSynchronizer(fCommunication.FCpu)
                .SynchronizeAndEnsureLockedKhp(fCommunication);
        }
    }
}
