/*
 * Creates each ToFLG wrapper around the FLG exchange object it is given. One factory is made for
 * each net in FLDToFLG.AddNet and is reached through NetToFLG.Factory, so the net and all its
 * parts use the same factory. Each method passes the owning net through so the new wrapper can
 * reach the factory and the error feedback.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
    internal class FactoryToFLG
    {
        public FactoryToFLG()
        {
        }

        public ReferenceToFLG GetNewReferenceToFLG(NetToFLG netToFLG, IExchangeReferenceForFLG exchangeReference)
        {
            return new ReferenceToFLG(netToFLG, exchangeReference);
        }

        public PartToFLG GetNewPartToFLG(NetToFLG netToFLG, IExchangePartForFLG exchangePart)
        {
            return new PartToFLG(netToFLG, exchangePart);
        }

        public WireToFLG GetNewWireToFLG(NetToFLG netToFLG, IExchangeWireForFLG exchangeWire)
        {
            return new WireToFLG(netToFLG, exchangeWire);
        }

        /// <summary>
        /// Returns the concrete call-part type so that NetToFLG can later cast the stored part back
        /// to the call-part interface.
        /// </summary>
        public CallPartToFLG GetNewCallPartToFLG(NetToFLG netToFLG, IExchangeCallPartForFLG exchangeCallPart)
        {
            return new CallPartToFLG(netToFLG, exchangeCallPart);
        }

        public InstructionPartToFLG GetNewInstructionPartToFLG(NetToFLG netToFLG, IExchangeInstructionPartForFLG exchangeInstructionPart)
        {
            return new InstructionPartToFLG(netToFLG, exchangeInstructionPart);
        }
    } // class
}
