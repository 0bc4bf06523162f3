/*
 * Collects the output for one network: its language, labels, references, parts and wires. Labels,
 * references, call parts and instruction parts are passed in and stored as given. Wires and text
 * LAD call parts are created through the services' factory, added to the lists and returned for
 * the caller to fill in. AddLang records the language and, unless it is a LAD or FBD variant, logs
 * an error and returns false. Purge clears the language, purges every collected item and empties
 * all four lists.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
	class FldNetOutput : IFldNetOutput, IPurgeData
	{
		private readonly IPartFldElementServices m_Services;

		public IList<IReferenceOutput> References { get; }

		public ProgrammingLanguage? Language { get; private set; }

		public IList<IReferenceOutput> Labels { get; }

		/// <summary>
		/// Call parts, instruction parts and factory-created text LAD call parts all share this one
		/// list, in the order they were added.
		/// </summary>
		public IList<IOutputModelPart> Parts { get; }

		public IList<IWireOutput> Wires { get; }

		public FldNetOutput(IPartFldElementServices services)
		{
			// A null service set is rejected here, because the error logger and factory are used
			// later without further checks.
			m_Services = services ?? throw new ArgumentNullException(nameof(services));
			Labels = new List<IReferenceOutput>();
			References = new List<IReferenceOutput>();
			Parts = new List<IOutputModelPart>();
			Wires = new List<IWireOutput>();
		}

		public bool AddLang(ProgrammingLanguage language)
		{
			bool result = false;
			// The language is stored even when it is rejected below, so Language reflects the last
			// call whether it succeeded or not.
			Language = language;
			
			if (language.IsAnyLAD() || language.IsAnyFBD())
			{
				result = true;
			}
			else
			{
				m_Services.ErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.ExpectedLadOrFbdLanguage,
					ErrorFeedbackExtension.GetNewExtendedErrorInfo(xMLAttribute: "Language"));
			}

			return result;
		}

		public bool AddNetworkLabel(IReferenceOutput reference)
		{
			Labels.Add(reference);

			return true;
		}

		public bool AddCallPart(ICallPartOutput callPart)
		{
			Parts.Add(callPart);

			return true;
		}

		public bool AddInstructionPart(IInstructionCallPartOutput instructionCallPart)
		{
			Parts.Add(instructionCallPart);

			return true;
		}

		public bool AddReference(IReferenceOutput reference)
		{
			References.Add(reference);

			return true;
		}

		/// <summary>
		/// The new wire is already in Wires when it is returned, so the caller fills it in place
		/// and does not add it again.
		/// </summary>
		public IWireOutput AddWireOutput()
		{
			var wireOutput = m_Services.Factory.CreateWireOutput();

			Wires.Add(wireOutput);

			return wireOutput;
		}

		public IPartToTextLadCallPart AddTextLadCallPart()
		{
			var part = m_Services.Factory.CreateTextLadCallPart();

			Parts.Add(part);

			return part;
		}

		public bool Purge()
		{
			bool result = true;

			Language = null;

			foreach (var labelOutput in Labels)
			{
				// Uses &= rather than &&, so every item is purged even after one reports failure,
				// and the result is false if any item failed.
				result &= labelOutput.Purge();
			}

			foreach (var referenceOutput in References)
			{
				result &= referenceOutput.Purge();
			}

			foreach (var part in Parts)
			{
				result &= part.Purge();
			}

			foreach (var wireOutput in Wires)
			{
				result &= wireOutput.Purge();
			}

			// The lists are emptied only after all items are purged. Clearing first would leave
			// nothing to purge.
			Labels.Clear();
			References.Clear();
			Parts.Clear();
			Wires.Clear();

			return result;
		}
	}
}
