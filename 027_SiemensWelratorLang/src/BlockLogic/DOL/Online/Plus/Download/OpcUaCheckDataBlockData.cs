/*
 * Pairs a data block's download action with a provider that answers the OPC UA questions about
 * that block. OpcUaChecker looks at the action first and reads the provider-backed properties only
 * for blocks being added.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckDataBlockData
    {
        /// <summary>
        /// Each OPC UA property below forwards to this provider on every read. A provider that
        /// builds interface views therefore recomputes its answer each time.
        /// </summary>
        private readonly IOpcUaCheckDataBlockDataProvider m_OpcUaCheckDataBlockDataProvider;

        public OpcUaCheckDataBlockData(PlusDownloadAction plusDownloadAction, IOpcUaCheckDataBlockDataProvider opcUaCheckDataBlockDataProvider)
        {
            PlusDownloadAction = plusDownloadAction;
            m_OpcUaCheckDataBlockDataProvider = opcUaCheckDataBlockDataProvider ?? throw new ArgumentNullException("opcUaCheckDataBlockDataProvider");
        }

        public PlusDownloadAction PlusDownloadAction { get; }

        public bool AccessibleFromOpcUa => m_OpcUaCheckDataBlockDataProvider.AccessibleFromOpcUa;

        public bool HasOpcUaMethod => m_OpcUaCheckDataBlockDataProvider.HasOpcUaMethod;

        public IEnumerable<OpcUaCheckInterfaceMemberData> InterfaceMembers => m_OpcUaCheckDataBlockDataProvider.InterfaceMembers;
    }
}
