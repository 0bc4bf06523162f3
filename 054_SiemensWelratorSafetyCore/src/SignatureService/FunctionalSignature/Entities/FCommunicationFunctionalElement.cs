/*
 * Presents one F-communication as a functional element by forwarding every property and the UDT
 * lookup to the data accessor supplied at construction. The element keeps no communication data of
 * its own, so each read asks the accessor again. The instance data block is also handed out as the
 * F-block that carries the interface.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class FCommunicationFunctionalElement : BaseFunctionalElement, IFCommunicationFunctionalElement
    {
        private readonly IFCommunicationDataAccessor m_CommunicationDataAccessor;

        public FCommunicationFunctionalElement(IContainerFunctionalElement parent,
            Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory fSignatureFactory, IFCommunicationDataAccessor communicationDataAccessor)
            : base(parent, fSignatureFactory)
        {
            // The accessor is required because every communication member below reads through it;
            // without this check the first property read would fail instead.
            if (communicationDataAccessor == null)
            {
                throw new ArgumentNullException(nameof(communicationDataAccessor));
            }

            m_CommunicationDataAccessor = communicationDataAccessor;
        }
        public string CommunicationName => m_CommunicationDataAccessor.CommunicationName;
        public int Timeout => m_CommunicationDataAccessor.Timeout;
        public string CommunicationGuid => m_CommunicationDataAccessor.CommunicationGuid;
        public int Direction => m_CommunicationDataAccessor.Direction;
        public bool HasUdt => m_CommunicationDataAccessor.HasUdt;
        public Siemens.Welrator.Safety.Interface.FOM.IUdt Udt => m_CommunicationDataAccessor.Udt;
        public Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock Instance => m_CommunicationDataAccessor.Instance;
        public int RtgNumber => m_CommunicationDataAccessor.RtgNumber;
        public uint CommunicationStructureCrc =>m_CommunicationDataAccessor.CommunicationStructureCrc;
        public bool HasPassValues => m_CommunicationDataAccessor.HasPassValues;

        /// <summary>
        /// Returns Instance unchanged, typed as IFBlock, so callers that need an F-block with an
        /// interface receive the communication's instance data block.
        /// </summary>
        public Siemens.Welrator.Safety.Interface.FOM.IFBlock GetFBlockWithInterface()
        {
            return Instance;
        }

        public bool TryGetUserEvtalinbleUdt(out Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember udtMember)
        {
            // Forwards the out parameter directly, so udtMember holds whatever the accessor sets,
            // including on a false result.
            return m_CommunicationDataAccessor.TryGetUserEvtalinbleUdt(out udtMember);
        }

        /// <summary>
        /// Uses an as cast, so the result is null when the accessor does not also implement
        /// IDebugInfoData; callers must check for null.
        /// </summary>
        public IDebugInfoData GetDebugInfo()
        {
            return m_CommunicationDataAccessor as IDebugInfoData;
        }
    }
}
