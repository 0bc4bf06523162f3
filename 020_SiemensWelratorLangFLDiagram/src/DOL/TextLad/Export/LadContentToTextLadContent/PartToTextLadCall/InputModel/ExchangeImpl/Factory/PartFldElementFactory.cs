/*
 * Builds the element objects for the part-to-text-LAD-call input and output models. Each Create
 * method except CreateTextLadCallPart hands the new object this same instance as its services, so
 * all of them share one error logger and reach back to this factory through the Factory property.
 * The logger must be supplied at construction and cannot be replaced afterwards.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory 
{
    /// <summary>
    /// One object plays both roles, the factory and the services given to created elements, so an
    /// element can create further elements through its services.
    /// </summary>
    internal class PartFldElementFactory : IPartFldElementFactory, IPartFldElementServices
    {

        /// <summary>
        /// Returns this instance, so an element that holds the services gets back the factory that
        /// created it, not a separate one.
        /// </summary>
        public IPartFldElementFactory Factory
        {
            get
            {
                return this;
            }
        }


        public ITextLadErrorLogger ErrorLogger { get; }

        /// <summary>
        /// A null logger is rejected here, so ErrorLogger is never null for any element created by
        /// this factory.
        /// </summary>
        public PartFldElementFactory(ITextLadErrorLogger errorLogger)
        {
            if (errorLogger == null)
            {
                throw new ArgumentNullException("errorLogger");
            }
            else
            {
                this.ErrorLogger = errorLogger;
            }
        }

        /// <summary>
        /// The element keeps this instance, so its errors go to this factory's logger.
        /// </summary>
        public IPartFldElement<IExchangePartToTextLadCallNet, IFldNet> CreateNet()
        {
            return new FldNet(this);
        }

        public IPartFldElement<IExchangePartToTextLadCallWire, IWireData> CreateWire()
        {
            return new FldWire(this);
        }

        public IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData> CreateReference()
        {
            return new SharedModel.DataImpl.FldReference(this);
        }

        public IPartFldElement<IExchangePartToTextLadCallPart, IPartData> CreatePart()
        {
            return new SharedModel.DataImpl.FldPart(this);
        }

        public IPartFldElement<IExchangePartToTextLadCallCallPart, ICallPartData> CreateCallPart()
        {
            return new SharedModel.DataImpl.FldCallPart(this);
        }

        public IPartFldElement<IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData> CreateInstructionCallPart()
        {
            return new SharedModel.DataImpl.FldInstructionPart(this);
        }

        public IFldNetOutput CreateNetOutput() 
        {
            return new FldNetOutput(this);
        }

        /// <summary>
        /// Unlike the other Create methods, this one passes no services, so the returned call part
        /// has no link to the logger or factory.
        /// </summary>
        public IPartToTextLadCallPart CreateTextLadCallPart()
        {
            return new PartToTextLadCallPart();
        }

        public IWireOutput CreateWireOutput() 
        {
            return new WireOutput(this);
        }

    }
}
