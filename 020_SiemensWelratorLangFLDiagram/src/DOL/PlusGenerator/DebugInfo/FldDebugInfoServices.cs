/*
 * Bundles the seven debug info services that a net's plus generator uses into one holder. The
 * constructor rejects a null for any of them with ArgumentNullException before it assigns a single
 * property. A built instance therefore never exposes a null service, and in this class only the
 * constructor writes the private setters.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class FldDebugInfoServices : IFldDebugInfoServices
	{
		#region Constructors

		public FldDebugInfoServices(
			IDebugInfoCreator debugInfoCreator, IPartStatusCalculator partStatusCalculator, IICPartStatusCalculator icPartStatusCalculator, IDebugOperandSource operandSource, ILanguageConvertDebugInfoCreator langConvertDebugInfo, ILogicCalculator logicCalculator, ICallStore callStore)
		{
			// The checks run in parameter order, so when several arguments are null the exception
			// names the first of them.
			if (debugInfoCreator == null)
			{
				throw new ArgumentNullException(nameof(debugInfoCreator));
			}

			if (partStatusCalculator == null)
			{
				throw new ArgumentNullException(nameof(partStatusCalculator));
			}

			if (icPartStatusCalculator == null)
			{
				throw new ArgumentNullException(nameof(icPartStatusCalculator));
			}

			if (operandSource == null)
			{
				throw new ArgumentNullException(nameof(operandSource));
			}

			if (langConvertDebugInfo == null)
			{
				throw new ArgumentNullException(nameof(langConvertDebugInfo));
			}

			if (logicCalculator == null)
			{
				throw new ArgumentNullException(nameof(logicCalculator));
			}

			if (callStore == null)
			{
				throw new ArgumentNullException(nameof(callStore));
			}

			// Reached only after every check has passed, so a failing argument leaves no partly
			// filled object behind.
			DebugInfoCreator = debugInfoCreator;
			PartStatusCalculator = partStatusCalculator;
			ICPartStatusCalculator = icPartStatusCalculator;
			OperandSource = operandSource;
			LangConvertDebugInfo = langConvertDebugInfo;
			LogicCalculator = logicCalculator;
			CallStore = callStore;
		}

		#endregion Constructors

		#region Implementation of IFldDebugInfoServices

		public IDebugInfoCreator DebugInfoCreator { get; private set; }

		public IPartStatusCalculator PartStatusCalculator { get; private set; }

		public IICPartStatusCalculator ICPartStatusCalculator { get; private set; }

		/// <summary>
		/// Either the reading DebugOperandSource or the FastCodeExecutionDebugOperandSource,
		/// depending on which factory method built these services.
		/// </summary>
		public IDebugOperandSource OperandSource { get; private set; }

		public ILanguageConvertDebugInfoCreator LangConvertDebugInfo { get; private set; }

		public ILogicCalculator LogicCalculator { get; private set; }

		public ICallStore CallStore { get; private set; }

		#endregion Implementation of IFldDebugInfoServices
	}
}
