/*
 * Creates the per-net exchange elements: net, reference, wire, instruction part, call part and
 * plain part. Each call returns a new instance that receives this object as its services. Because
 * the class is both the factory and the services bundle, every element it makes shares the one
 * error logger given here and reaches this same factory through Factory.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory
{
	internal class FldElementFactory : IFldElementFactory, IFldElementServices
	{
		public IFldElementFactory Factory => this;

		public ITextLadErrorLogger ErrorLogger { get; }

		public FldElementFactory(ITextLadErrorLogger errorLogger)
		{
			// A null logger is rejected here, so elements never receive a missing one.
			this.ErrorLogger = errorLogger ?? throw new ArgumentNullException(nameof(errorLogger));
		}

		public IFldElement<IExchangeNetCurrent, IFldNetData> CreateNet()
		{
			return new FldNet(this);
		}

		public IFldElement<IExchangeReferenceCurrent, IReferenceData> CreateReference()
		{
			return new FldReference(this);
		}

		public IFldElement<IExchangeWireCurrent, IWireData> CreateWire()
		{
			return new FldWire(this);
		}

		public IFldElement<IExchangeInstructionPartCurrent, IInstructionCallPartData> CreateInstructionCallPart()
		{
			return new FldInstructionPart(this);
		}

		public IFldElement<IExchangeCallPartCurrent, ICallPartData> CreateCallPart()
		{
			return new FldCallPart(this);
		}

		public IFldElement<IExchangePartCurrent, IPartData> CreatePart()
		{
			return new FldPart(this);
		}
	}
}
