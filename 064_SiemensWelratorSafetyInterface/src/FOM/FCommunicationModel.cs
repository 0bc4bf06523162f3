using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM.Communication;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Direction = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction;
using FCommunicationType = Siemens.Welrator.Safety.Model.FCommunication;
using FailsafeInfo = Siemens.Welrator.Safety.Model.FailsafeInfo;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Creates F-communications below the F-CPU's failsafe info and keeps their links to the UDT and
    /// the communication cover blocks (the relations FCommunication.Udt, Schema and Instance read).
    /// </summary>
    internal class FCommunicationModel : IFCommunicationModel
    {
        /// <summary>
        /// The communication name is also the name of its cover instance data block
        /// (FlexibleFLinkConstants.GetCoverInstanceName), so it keeps the block name limit.
        /// </summary>
        private const int MaxNameLength = 125;

        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FCommunicationModel(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public void AddLinkToUdt(IFCommunication fCommunication, IUdt udt)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            if (udt == null)
            {
                throw new ArgumentNullException(nameof(udt));
            }
            // A communication has one UDT: the link replaces the one before, and the name is kept
            // beside it for when the link is lost.
            SetSingleLink(fCommunication, FCommunicationType.FCommunicationToUserTypeData, udt.ExtractEncapsulatedCoreObject());
            fCommunication.UdtName = udt.Name;
        }

        public void AddLinkToCommunicationCoverSchema(IFCommunication fCommunication, ICommunicationCoverSchema communicationCoverSchema)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            if (communicationCoverSchema == null)
            {
                throw new ArgumentNullException(nameof(communicationCoverSchema));
            }
            SetSingleLink(fCommunication, FCommunicationType.FCommunicationToCoverFunctionBlock, communicationCoverSchema.FBlock.ExtractEncapsulatedCoreObject());
        }

        public void AddLinkToCommunicationCoverInstance(IFCommunication fCommunication, ICommunicationCoverInstance communicationCoverInstance)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            if (communicationCoverInstance == null)
            {
                throw new ArgumentNullException(nameof(communicationCoverInstance));
            }
            SetSingleLink(fCommunication, FCommunicationType.FCommunicationToCoverInstanceDataBlock, communicationCoverInstance.FBlock.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// Returns the name itself when no other F-communication and no block of the F-CPU has it;
        /// otherwise the first of name_1, name_2, ... that is free.
        /// </summary>
        public string GetUniqueComminicationName(IFCpu fCpu, string communicationName)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (communicationName == null)
            {
                throw new ArgumentNullException(nameof(communicationName));
            }
            var uniqueName = communicationName;
            for (int index = 1; IsCommunicationNameUsed(fCpu, uniqueName) || IsBlockNameUsed(fCpu, uniqueName); index++)
            {
                uniqueName = communicationName + "_" + index;
            }
            return uniqueName;
        }

        /// <summary>
        /// Checks in the order the validator reports: empty, length, characters, then clashes with
        /// the F-CPU's communications and its blocks (the cover instance takes the name).
        /// </summary>
        public NameVerificationResult VerifyCommunicationName(IFCpu fCpu, string name)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                return NameVerificationResult.Empty;
            }
            if (name.Length > MaxNameLength)
            {
                return NameVerificationResult.TooLong;
            }
            if (Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(name, out _))
            {
                return NameVerificationResult.InvalidCharacters;
            }
            if (IsCommunicationNameUsed(fCpu, name))
            {
                return NameVerificationResult.NotUnique;
            }
            if (IsBlockNameUsed(fCpu, name))
            {
                return NameVerificationResult.BlockNameNotUnique;
            }
            return NameVerificationResult.Valid;
        }

        public void RemoveLinkToCoverInstance(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            fCommunication.ExtractEncapsulatedCoreObject().RemoveLinks(FCommunicationType.FCommunicationToCoverInstanceDataBlock);
        }

        public void RemoveLinkToCoverSchema(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            fCommunication.ExtractEncapsulatedCoreObject().RemoveLinks(FCommunicationType.FCommunicationToCoverFunctionBlock);
        }

        /// <summary>
        /// The linked block counts only when it is there (no TRef), is an F instance data block and
        /// carries the communication cover instance extension.
        /// </summary>
        public bool LinkedInstanceIsAValidCoverInstance(IFCommunication fCommunication)
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }
            ICoreObject linkedInstance;
            IFInstanceDataBlock instanceDataBlock;
            return fCommunication.ExtractEncapsulatedCoreObject().TryGetLinkedObject(FCommunicationType.FCommunicationToCoverInstanceDataBlock, out linkedInstance)
                   && !linkedInstance.IsTRef
                   && m_FailsafeObjectFactory.TryCreate(linkedInstance, out instanceDataBlock)
                   && instanceDataBlock.GetFBlockExtension<ICommunicationCoverInstance>() != null;
        }

        /// <summary>
        /// The communication is created below the F-CPU's failsafe info and linked from it (the
        /// relation IFCpu.FCommunications reads). With verifyUniqueName the name is made unique on
        /// the CPU first, as renaming does (FlexibleF_LinkService.UpdateCommunicationName); without
        /// it (regeneration from an upload, where the cover blocks keep the name) it is taken as given.
        /// </summary>
        public IFCommunication Create(IFCpu fCpu, string communicationName, int timeout, Guid communicationGuid, Direction direction, bool verifyUniqueName = true)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (communicationName == null)
            {
                throw new ArgumentNullException(nameof(communicationName));
            }
            if (verifyUniqueName)
            {
                communicationName = GetUniqueComminicationName(fCpu, communicationName);
            }

            var failsafeInfoCore = fCpu.CpuModel.FailsafeInfoCore;
            var communicationCore = FCommunicationType.CreateInstance(failsafeInfoCore.Context, failsafeInfoCore);
            failsafeInfoCore.AddLink(FailsafeInfo.FailsafeInfoToFCommunication, communicationCore);

            var fCommunication = m_FailsafeObjectFactory.Create<IFCommunication>(communicationCore);
            fCommunication.CommunicationName = communicationName;
            fCommunication.Timeout = timeout;
            fCommunication.CommunicationGuid = communicationGuid;
            fCommunication.Direction = direction;
            return fCommunication;
        }

        private static void SetSingleLink(IFCommunication fCommunication, RelationId relation, ICoreObject target)
        {
            var communicationCore = fCommunication.ExtractEncapsulatedCoreObject();
            communicationCore.RemoveLinks(relation);
            communicationCore.AddLink(relation, target);
        }

        private static bool IsCommunicationNameUsed(IFCpu fCpu, string name)
        {
            return fCpu.FCommunications.Any(t => string.Equals(t.CommunicationName, name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsBlockNameUsed(IFCpu fCpu, string name)
        {
            return fCpu.SoftwareObjects().Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
