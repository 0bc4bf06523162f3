/*
 * Builds the text of one network. It hands out child builders from the factory for call parts,
 * wires and at most one network label, and keeps them so their later-filled data is visible at
 * conversion time. Update turns the collected model into rungs and then the rungs into a TextLad
 * string, Flush passes that string to the callback, and Purge drops the references. The expected
 * order is the Add calls, then Update, Create, Flush and Purge, as run by TextLadBuilder.Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    internal class NetTextLadBuilder : INetTextLadBuilder
    {
        /// <summary>
        /// Not readonly because Purge sets it to null, after which Flush would throw.
        /// </summary>
        private Action<string> m_StringExchange;
        private readonly ITextLadBuilderFactory m_TextLadBuilderFactory;
        private IList<ICallPartTextLadBuilder> m_CallParts;
        /// <summary>
        /// Readonly, so Purge leaves this list in place.
        /// </summary>
        private readonly IList<IWireTextLadBuilder> m_Wires;
        private INetworkLabelTextLadBuilder m_NetworkLabel;
        private string m_TextLadString;

        public NetTextLadBuilder(Action<string> stringExchange, ITextLadBuilderFactory textLadBuilderFactory)
        {
            m_StringExchange = stringExchange ?? throw new ArgumentNullException(nameof(stringExchange));
            m_TextLadBuilderFactory = textLadBuilderFactory ?? throw new ArgumentNullException(nameof(textLadBuilderFactory));
            m_CallParts = new List<ICallPartTextLadBuilder>();
            m_Wires = new List<IWireTextLadBuilder>();
        }

        /// <summary>
        /// Each read builds a new list snapshot, viewing the builders through their data
        /// interfaces.
        /// </summary>
        private IList<IWireData> WireDatas => m_Wires.ToList<IWireData>();
        private IList<ICallPartData> CallPartDatas => m_CallParts.ToList<ICallPartData>();

        IExchangeNetworkLabelTextLadBuilder IExchangeNetTextLadBuilder.AddNetworkLabel()
        {
            // A second label is rejected with a TextLadException instead of replacing the first.
            if (m_NetworkLabel != null)
                throw new TextLadException("More then one label is not currently supported");
            m_NetworkLabel = m_TextLadBuilderFactory.CreateNetworkLabel();
            return m_NetworkLabel;
        }

        IExchangeCallPartTextLadBuilder IExchangeNetTextLadBuilder.AddCallPart()
        {
            // The child is registered before it is returned, so data the caller adds to it later
            // is included at Update.
            var result = m_TextLadBuilderFactory.CreateCallPartTreeBuilder();
            m_CallParts.Add(result);
            return result;
        }

        IExchangeWireTextLadBuilder IExchangeNetTextLadBuilder.AddWire()
        {
            var result = m_TextLadBuilderFactory.CreateWireTreeBuilder();
            m_Wires.Add(result);
            return result;
        }

        bool IUpdateDataTextLad.Update()
        {
            bool result = true;
            IRungManager rungs = null;
            // The && chain stops at the first failed conversion; if rung conversion fails, the
            // string conversion does not run and m_TextLadString keeps its previous value, which
            // is null on a new builder.
            return result &&
            m_TextLadBuilderFactory.CreateTextLadModelToGtConverter(m_NetworkLabel, WireDatas, CallPartDatas).
                     TryConvertTextLadModelToRungs(out rungs) &&
             m_TextLadBuilderFactory.CreateConvertRungToTextLad(rungs, CallPartDatas).TryConvertRungsToTextLad(out m_TextLadString);
        }

        /// <summary>
        /// There is no decoration step for a network; this always succeeds.
        /// </summary>
        bool ICreateExchangeToDecorateTextLad.Create()
        {
            return true;
        }

        bool IFlushDataTextLad.Flush()
        {
            // Passes null if Update never produced a string.
            m_StringExchange(m_TextLadString);
            return true;
        }

        bool IPurgeDataTextLad.Purge()
        {
            m_StringExchange = null;
            m_CallParts = null;
            m_NetworkLabel = null;
            m_StringExchange = null;
            return true;
        }
    }
}
