/*
 * Supplies the creators for labels, parts, call parts, instruction parts and operand references.
 * Each is obtained from the element provider with the network writer, and call and instruction
 * parts also get the network.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class NetworkElementsCreatorContext : INetworkElementsCreatorContext
    {
        private readonly ITextFldElementProvider m_TextFldElementProvider;
        private readonly IExchangeNetCurrent m_NetworkWriter;
        private readonly IFLDNet m_FldNet;

        /// <summary>
        /// All three dependencies are required. A null argument throws ArgumentNullException here
        /// rather than on first use.
        /// </summary>
        public NetworkElementsCreatorContext(ITextFldElementProvider textFldElementProvider, IExchangeNetCurrent networkWriter, IFLDNet fldNet)
        {
            m_TextFldElementProvider = textFldElementProvider ?? throw new ArgumentNullException(nameof(textFldElementProvider));
            m_NetworkWriter = networkWriter ?? throw new ArgumentNullException(nameof(networkWriter));
            m_FldNet = fldNet ?? throw new ArgumentNullException(nameof(fldNet));
        }

        /// <summary>
        /// Each property read calls the provider again, so whether callers share one creator
        /// depends on the provider.
        /// </summary>
        public ILabelsCreator LabelsCreator => m_TextFldElementProvider.CreateLabelsCreator(m_NetworkWriter);

        public IPartsCreator PartsCreator => m_TextFldElementProvider.CreatePartsCreator(m_NetworkWriter);

        public ICallPartsCreator CallPartsCreator => m_TextFldElementProvider.CreateCallPartsCreator(m_NetworkWriter, m_FldNet);

        public IInstructionPartsCreator InstructionPartsCreator => m_TextFldElementProvider.CreateInstructionPartsCreator(m_NetworkWriter, m_FldNet);

        public IReferencesCreator ReferencesCreator => m_TextFldElementProvider.CreateReferencesCreator(m_NetworkWriter);
    }
}
