/*
 * Collects one net at a time and then passes it on to the part converter. AddNet creates a net
 * element, keeps its data side and hands the exchange side to the caller to fill. Done checks that
 * a language was set, opens a matching net on the part converter, and copies the language, labels,
 * references, parts and wires into it in that order. The first failing step skips every later
 * step, Purge and the part converter's Done included, and Done returns false.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
	internal class ORefConverterManager : IExchangeFLDContentCurrent
	{
        /// <summary>
        /// Dependencies the manager draws on, implemented by ORefConverterManagerServices.
        /// </summary>
        public interface IServices
	    {
	        IExchangeFldPartConvertManager FldPartConverter { get; }

            IBaseIdentManager IdentManager { get; }

            IFldElementFactory ElementFactory { get; }

            ITextLadErrorLogger TextLadErrorLogger { get; }

            IPartConverterInputCreator CreatePartConverterInputCreatorForNet(IExchangePartToTextLadCallNet partToTextLadCallNet);
	    }

		public ORefConverterManager(IServices services)
		{
			Services = services ?? throw new ArgumentNullException(nameof(services));
		}

		/// <summary>
		/// Data side of the most recently added net; null before AddNet and again after any Done
		/// that passes the language check.
		/// </summary>
		private IFldNetData FldNet { get; set; }

		private IExchangeFldPartConvertManager FldPartConverter => Services.FldPartConverter;

		private IFldElementFactory ElementFactory => Services.ElementFactory;

		private IServices Services { get; }

		public IExchangeNetCurrent AddNet()
		{
			var createNet = ElementFactory.CreateNet();

		    FldNet = createNet.Access;

			return createNet.Exchange;
		}

		public bool Done()
		{ 
			var success = true;

			// Calling Done with no prior AddNet, or with no language on the net, is logged as an
			// unexpected value and returns false before the part converter gets a net; FldNet is
			// left unchanged.
			if(FldNet?.Language == null)
			{
				Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.UnexpectedValue, null);

				return false;
			}

		    IPartConverterInputCreator partConverterInputCreator = Services.CreatePartConverterInputCreatorForNet(FldPartConverter.AddNet());

            // Steps are chained with &&, so after the first false none of the remaining steps run.
            success = success && partConverterInputCreator.SetLanguage(FldNet.Language.Value);
			
			success = success && CreateOutputLabels(partConverterInputCreator);

			success = success && CreateOutputReferences(partConverterInputCreator);

			success = success && CreateOutputParts(partConverterInputCreator);

			success = success && CreateOutputWires(partConverterInputCreator);
			
			success = success && FldNet.Purge();

            // Cleared even on failure, so a second Done without a new AddNet fails the language
            // check above.
            FldNet = null;
			
			return success && FldPartConverter.Done();
		}

		private bool CreateOutputLabels(IPartConverterInputCreator partConverterInputCreator)
		{
			var success = true;

			foreach(var label in FldNet.Labels)
			{
				// After the first false, && stops calling CreateNetworkLabel for the remaining
				// labels, though the loop still runs to its end; the loops below behave the same
				// way.
				success = success && partConverterInputCreator.CreateNetworkLabel(label);
			}

			return success;
		}

		private bool CreateOutputReferences(IPartConverterInputCreator partConverterInputCreator)
		{
			var success = true;

			foreach(var refOut in FldNet.References)
			{
				success = success && partConverterInputCreator.CreateReferenceData(refOut);
			}

			return success;
		}

		private bool CreateOutputParts(IPartConverterInputCreator partConverterInputCreator)
		{
			var success = true;

			foreach(var part in FldNet.Parts)
			{
				// Call parts are tested first, so an element implementing both part interfaces is
				// handled as a call part; anything else goes to the generic CreatePart.
				if(part is ICallPartData callPart)
				{
					success = success && partConverterInputCreator.CreateCallPartReference(callPart);
				}
				else if(part is IInstructionCallPartData instructionPart)
				{
					success = success && partConverterInputCreator.CreateInstructionPart(instructionPart);
				}
				else
				{
					success = success && partConverterInputCreator.CreatePart(part);
				}
			}

			return success;
		}

		private bool CreateOutputWires(IPartConverterInputCreator partConverterInputCreator)
		{
			var success = true;

			foreach(var wire in FldNet.Wires)
			{
				success = success && partConverterInputCreator.CreateWire(wire);
			}

			return success;
		}
	}
}
