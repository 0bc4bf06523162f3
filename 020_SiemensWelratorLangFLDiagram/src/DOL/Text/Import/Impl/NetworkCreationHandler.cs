/*
 * Builds one network from a parsed text network in two passes. First every network element gets a
 * fresh UId from the network. Then each element is visited with its UId so the matching creator
 * writes it. Finally the wires are created from the same element-to-UId map, so they can refer to
 * the elements by UId. The visitor and its creator context are built on each call from the
 * provider, writer and network held by this handler.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.DBE;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class NetworkCreationHandler : INetworkCreationHandler
    {
        private readonly IExchangeNetCurrent m_NetworkWriter;

        private readonly IFLDNet m_FldNet;

        private readonly ITextFldElementProvider m_TextFldElementProvider;

        public NetworkCreationHandler(
            IExchangeNetCurrent networkWriter,
            IFLDNet fldNet,
            ITextFldElementProvider textFldElementProvider
        )
        {
            m_NetworkWriter = networkWriter;
            m_FldNet = fldNet;
            m_TextFldElementProvider = textFldElementProvider;
        }

        public void CreateNetwork(
            ITextFldNetwork fldNetwork,
            ICompileUnit compileUnit,
            MultiLingualTexts multiLingualText)
        {
            // The context hands out the per-kind creators that the visitor forwards to.
            INetworkElementsCreatorContext networkElementsCreatorContext = new NetworkElementsCreatorContext(
                m_TextFldElementProvider,
                m_NetworkWriter,
                m_FldNet
            );

            INetworkElementVisitor networkElementsCreationVisitor =
                m_TextFldElementProvider.CreateNetworkElementVisitor(networkElementsCreatorContext, compileUnit, multiLingualText);
            Dictionary<INetworkElement, int> textFldNetworkUIds = MapUIdsForNetworkElements(fldNetwork, m_FldNet);

            CreateNetworkElements(networkElementsCreationVisitor, textFldNetworkUIds);
            // Wires come after the elements because they are resolved through the UIds assigned in
            // the map.
            CreateWires(fldNetwork.Wires, textFldNetworkUIds);
        }

        private void CreateNetworkElements(INetworkElementVisitor visitor, Dictionary<INetworkElement, int> networkElementUIds)
        {
            foreach (KeyValuePair<INetworkElement, int> keyValuePair in networkElementUIds)
            {
                // Accept dispatches each element to its own Visit method, carrying the UId
                // assigned to it in the map.
                keyValuePair.Key.Accept(visitor, keyValuePair.Value);
            }
        }

        private void CreateWires(IEnumerable<IWire> wires, Dictionary<INetworkElement, int> networkElementUIds)
        {
            var wiresCreator = m_TextFldElementProvider.CreateWiresCreator(m_NetworkWriter, m_FldNet);
            wiresCreator.CreateWires(wires, networkElementUIds);
        }

        private Dictionary<INetworkElement, int> MapUIdsForNetworkElements(ITextFldNetwork ladNetwork,
            IFLDNet fldNet)
        {
            // ToDictionary throws if the same element object appears twice in NetworkElements.
            // Each element draws the next UId from the network as the map is built.
            return ladNetwork.NetworkElements.ToDictionary(
                networkElement => networkElement,
                networkElement => GetUId(fldNet)
            );
        }

        private int GetUId(IFLDNet fldNet)
        {
            return TextFldNetworkCreationHelper.Instance.GetUId(fldNet);
        }
    }
}
