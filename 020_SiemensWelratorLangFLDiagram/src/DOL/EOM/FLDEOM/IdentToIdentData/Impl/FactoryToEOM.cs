using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Impl
{
    /// <summary>
    /// The factory to eom, as its users build and read it: stateless; each method wraps the creation of the
    /// exchange element in a new converter bound to the net that owns it.
    /// </summary>
    internal class FactoryToEOM
    {
        public ReferenceToEOM GetNewReferenceToEOM(NetToEOM netToEOM, Func<IExchangeReferenceEOM> createExchangeReference)
        {
            return new ReferenceToEOM(netToEOM, createExchangeReference);
        }

        public PartToEOM GetNewPartToEOM(NetToEOM netToEOM, Func<IExchangePartEOM> createExchangePart)
        {
            return new PartToEOM(netToEOM, createExchangePart);
        }

        public CallPartToEOM GetNewCallPartToEOM(NetToEOM netToEOM, Func<IExchangeCallPartEOM> createExchangeCallPart)
        {
            return new CallPartToEOM(netToEOM, createExchangeCallPart);
        }

        public InstructionPartToEOM GetNewInstructionPartToEOM(NetToEOM netToEOM, Func<IExchangeInstructionPartEOM> createExchangeInstructionPart)
        {
            return new InstructionPartToEOM(netToEOM, createExchangeInstructionPart);
        }

        public WireToEOM GetNewWireToEOM(NetToEOM netToEOM, Func<IExchangeWireEOM> createExchangeWire)
        {
            return new WireToEOM(netToEOM, createExchangeWire);
        }
    }
}
