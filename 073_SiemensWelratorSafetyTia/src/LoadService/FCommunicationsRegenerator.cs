/*
 * Recreates the F-CPU's F-communications from the online F-program info after a load. The
 * communications already on the CPU are first removed through the flexible F-link service. Then
 * one communication is created per online entry and linked in turn to its cover instance, that
 * instance's schema and the schema's UDT. Cover instances are looked up by the RID of the
 * associated instance DB, in a map built once in the constructor. The first link that cannot be
 * made ends regeneration with false, and communications created before that point stay on the CPU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Relinks the F-Communications
    /// </summary>
    internal class FCommunicationsRegenerator : FCommunicationsRegeneratorBase
    {
        #region Fields

        private readonly IFCommunicationModel m_FCommunicationModel;
        private readonly IFailsafeProgramInfo m_FailsafeProgramInfo;
        private readonly IFCpu m_FCpu;

        /// <summary>
        /// Keys are block RIDs. Only blocks whose extension is a communication cover instance are
        /// kept.
        /// </summary>
        private readonly IDictionary<uint, ICommunicationCoverInstance> m_InstancesRidMap;
        private readonly IFlexibleF_LinkService m_FlexibleFLinkService;
        #endregion
        
        #region Constructor

        public FCommunicationsRegenerator(
            IOnlineRegenerationData onlineRegenerationData,
            IFCommunicationModel fCommunicationModel,
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations,
            IFlexibleF_LinkService flexibleFLinkService) : base(blockInterfaceMemberInformations)
        {
            if (onlineRegenerationData == null)
            {
                throw new ArgumentNullException(nameof(onlineRegenerationData));
            }

            if (fCommunicationModel == null)
            {
                throw new ArgumentNullException(nameof(fCommunicationModel));
            }

            if (flexibleFLinkService == null)
            {
                throw new ArgumentNullException(nameof(flexibleFLinkService));
            }

            m_FCommunicationModel = fCommunicationModel;
            m_FailsafeProgramInfo = onlineRegenerationData.OnlineFProgramInfo;
            m_FCpu = onlineRegenerationData.FCpu;
            m_InstancesRidMap = onlineRegenerationData.BlockRidDictionary
                                                      .Where(t => t.Value.FBlockExtension is ICommunicationCoverInstance)
                                                      .ToDictionary(t => t.Key, t => t.Value.GetFBlockExtension<ICommunicationCoverInstance>());
            m_FlexibleFLinkService = flexibleFLinkService;
        }

        #endregion
        
        public override bool Regenerate()
        {
            // Removal runs before any creation, so the online entries replace the communications
            // already on the CPU instead of adding to them.
            m_FCpu.FCommunications.ForEach(m_FlexibleFLinkService.Remove);

            foreach (IFCommunicationInfo communicationInfo in m_FailsafeProgramInfo.FCommunications)
            {
                IFCommunication communication = m_FCommunicationModel.Create(
                    m_FCpu,
                    communicationInfo.CommunicationName,
                    communicationInfo.Timeout,
                    communicationInfo.CommunicationGuid,
                    communicationInfo.Direction,
                    false);

                // The three links must run in this order. The schema is read from the linked
                // instance and the UDT from the linked schema, so each step depends on the one
                // before it.
                if (TryReLinkInstance(communicationInfo, communication) == false)
                {
                    return false;
                }

                if (TryReLinkSchemata(communication) == false)
                {
                    return false;
                }

                if (TryRelinkUdt(communication) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private bool TryReLinkInstance(
            IFCommunicationInfo communicationInfo,
            IFCommunication communication)
        {
            // A RID missing from the map means no cover instance block matches this communication,
            // which fails the whole regeneration.
            if (m_InstancesRidMap.TryGetValue(communicationInfo.RidOfAssociatedIdb, out ICommunicationCoverInstance instance))
            {
                m_FCommunicationModel.AddLinkToCommunicationCoverInstance(communication, instance);
                return true;
            }

            return false;
        }

        private bool TryReLinkSchemata(IFCommunication communication)
        {
            // Checks that the communication now has an instance and that this instance carries a
            // schema before reading the schema.
            if (communication.HasCommunicationCoverInstance && communication.Instance.HasCommunicationCoverSchema)
            {
                m_FCommunicationModel.AddLinkToCommunicationCoverSchema(communication, communication.Instance.CommunicationCoverSchema);
                return true;
            }

            return false;
        }

        private bool TryRelinkUdt(IFCommunication communication)
        {
            // The base-class UDT lookup runs only once a schema is linked. A missing schema or a
            // failed lookup both give false.
            if (communication.HasCommunicationCoverSchema && TryGetCommunicationUdt(communication.Schema, out IUdt udt))
            {
                m_FCommunicationModel.AddLinkToUdt(communication, udt);
                return true;
            }

            return false;
        }
    }
}
