/*
 * Holds the collaborators that derived message creators share and supplies them a failsafe online
 * service for the current load connection. A derived class implements RetrieveBlockCreationData to
 * produce the block definitions. The FailsafeOnlineService property reads LoadServiceData and asks
 * the online DLC for a service.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class MessagesCreatorBase : IMessagesCreatorBase
    {
        protected readonly ILoadServiceBLFactory m_DownloadServiceBlFactory;
        protected readonly IFailsafeBasicBlockLogic m_FBlockLogic;
        protected readonly IFailsafeObjectFactory m_FObjectFactory;
        private readonly IFOnlineDlc m_FOnlineDlc;

        protected MessagesCreatorBase(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory,
            IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc)
        {
            LoadServiceData = loadServiceData;
            m_DownloadServiceBlFactory = downloadFactory;
            m_FBlockLogic = fBlockLogic;
            m_FObjectFactory = fObjectFactory;
            m_FOnlineDlc = fOnlineDlc;
        }

        /// <summary>
        /// No value is cached, so each get resolves the service again from the current
        /// LoadServiceData.LoadConnection.
        /// </summary>
        protected IFailsafeOnlineService FailsafeOnlineService
        {
            get
            {
                // When a card reader slot is set, it takes precedence and the connection is not
                // converted.
                if (LoadServiceData.LoadConnection.CardReaderSlot != null)
                {
                    return m_FOnlineDlc.GetOrCreateFailsafeOnlineService(LoadServiceData.LoadConnection
                        .CardReaderSlot);
                }

                // If the DLC cannot produce a failsafe connection, the getter throws
                // InvalidOperationException.
                if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(LoadServiceData.LoadConnection, out IFailsafeConnection loadConnection))
                {
                    throw new InvalidOperationException("Cannot create a failsafe load connection.");
                }

                return m_FOnlineDlc.GetOrCreateFailsafeOnlineService(loadConnection);
            }
        }

        protected ILoadServiceData LoadServiceData { get; }

        /// <summary>
        /// Derived classes supply the list of blocks to create.
        /// </summary>
        public abstract IList<DownloadBlockDefinition> RetrieveBlockCreationData();
    }
}
