/*
 * Answers the OPC UA questions for a global data block. Accessibility comes from the block's DB
 * flag. Member accessibility comes from each interface member's HMI accessibility. A server method
 * is never reported.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckDataBlockDataProviderGlobalDb : IOpcUaCheckDataBlockDataProvider
    {
        private readonly IPlusDataBlock m_PlusDataBlock;

        public OpcUaCheckDataBlockDataProviderGlobalDb(IPlusDataBlock plusDataBlock)
        {
            m_PlusDataBlock = plusDataBlock ?? throw new System.ArgumentNullException("plusDataBlock");
            // The flag is copied once at construction, so later changes on the block are not seen
            // through this provider.
            AccessibleFromOpcUa = plusDataBlock.DBAccessibleFromOPCUA;
        }
        
        public bool AccessibleFromOpcUa { get; }

        public bool HasOpcUaMethod => false;

        public IEnumerable<OpcUaCheckInterfaceMemberData> InterfaceMembers
        {
            get
            {
                const ViewElements viewElements = ViewElements.StartValues | ViewElements.Structure;
                // A new structural view with start values and structure is built on every read of
                // the property. Select is lazy, so members are projected only when the checker
                // enumerates them.
                IMemberStructuralView memberView = m_PlusDataBlock.BlockInterface.CreateStructuralView(viewElements);
                return memberView.Select(member => new OpcUaCheckInterfaceMemberData(member.IsHmiAccessible));
            }
        }
    }
}
