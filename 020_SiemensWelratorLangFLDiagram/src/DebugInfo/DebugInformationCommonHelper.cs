using System;
using System.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Common helper methods for the debug information.
	/// </summary>
	internal static class DebugInformationCommonHelper
	{
		/// <summary>
		/// Process-wide flag shared by all blocks because the class is static.
		/// </summary>
		private static bool m_InvalidateOldDebugValues;

		public static bool InvalidateOldDebugValues
		{
			get
			{
				return m_InvalidateOldDebugValues;
			}
			set
			{
				m_InvalidateOldDebugValues = value;
			}
		}

		/// <summary>
		/// Converts a <c>ProgrammingLanguage</c> into a simplified programming language for debug info purposes.
		/// </summary>
		/// <param name="currentProgrammingLanguage">The current programming language.</param>
		/// <returns>
		/// Simplified programming language for debug info purposes.
		/// </returns>
		/// <exception cref="T:System.Exception">The programming language is not handled.</exception>
		public static ProgrammingLanguage GetProgrammingLanguageForDebugInfo(ProgrammingLanguage currentProgrammingLanguage)
		{
			// The FBD and LAD family checks run before the switch, so every FBD or LAD variant
			// maps to its base language and never reaches the default case.
			if (currentProgrammingLanguage.IsAnyFBD())
			{
				return ProgrammingLanguage.FBD;
			}
			if (currentProgrammingLanguage.IsAnyLAD())
			{
				return ProgrammingLanguage.LAD;
			}
			switch (currentProgrammingLanguage)
			{
			case ProgrammingLanguage.AWL:
			case ProgrammingLanguage.AWL_UserDefined:
				return ProgrammingLanguage.AWL;
			case ProgrammingLanguage.BRIVOBEX:
			case ProgrammingLanguage.GRAPH:
			case ProgrammingLanguage.SDB:
			case ProgrammingLanguage.HiGraph:
			case ProgrammingLanguage.CFC:
			case ProgrammingLanguage.UDT:
			case ProgrammingLanguage.GLOBAL_DATA_CONST:
			case ProgrammingLanguage.BSC:
				// Languages without their own network debug format all share one combined value.
				return ProgrammingLanguage.KOP_AWL_STL;
			default:
				// Any language added to the enum without a case here throws at run time.
				throw new DebugInformationException("Unhandled language: " + currentProgrammingLanguage.ToString());
			}
		}

		#region internal Methods

		internal static void PrintInvalidDIVerisonErrorMessage(IBlock block)
		{
			// Global data blocks are deliberately left out of the invalid debug information
			// message.
			if (block != null && block.Kind != Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.GLOBAL_DATA)
			{ // Don't display for GLOBAL_DATA-DBs   (PBT-123692)
				string blockName = block.Name + " (" + IecplUtilities.GetAbsoluteName(block) + ")";
				IFeedbackService feedbackService = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetCommonService<IFeedbackService>(block.CoreObject);

				MessageCellParameters messageCellParameters = new MessageCellParameters(null, blockName);
				IMessageCell messageCell = feedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_COMPILE_INVALID_DEBUGINFORMATION", DisplayStrategy.Direct, messageCellParameters);
				// The message is logged directly and then flushed with the delayed strategy so it
				// is shown once and not repeated.
				feedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.Never | DisplayStrategy.Later);
			}
		}

		/// <summary>
		/// Prints only in debug mode a debug error message returned from a given block.
		/// Do not use this method in a release version!
		/// </summary>
		/// <param name="block">The block.</param>
		/// <param name="message">The message.</param>
		[Conditional("DEBUG")]
		internal static void PrintErrorMessageInDebugMode(IBlock block, String message)
		{
			Siemens.Automation.Basics.IWorkingContext workingContext = block != null ? block.DlcLocater().WorkingContext : null;
			if (workingContext != null)
			{
				IStandardLocationNavigatorFactory factory = ((ILocationNavigatorFactoryProvider)workingContext.DlcResolver.Get<IBlockLogicExtractionInterface>()).CreateStandardLocationNavigatorFactory();

				IFeedbackService feedbackService = block.PLC.Services.Feedback;
				IMessageCell messageCell = feedbackService.DefaultContext.LogDirect(MessageClass.BlockError, 0, 0, new Siemens.Automation.Basics.MultiLanguageString(message), null, true,
					factory.Create(block));
				feedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.Never | DisplayStrategy.Later);
			}
		}

		/// <summary>
		/// Send command for IECPL.Plugin.SaveValuesFromDIRecalculationFbdStl
		/// This triggers the save of values within the in-compatible plug-in with STL up to version 2.13 SP3
		/// </summary>
		/// <param name="compileUnit">The compile unit that is currently being recalculated</param>
		/// <param name="debugJob">The debug job</param>
		/// <param name="data">Array of data that cannot be passed to the plug-in over the debug I/F</param>
		internal static void SendEditorDebugValuesForLoggingIfRequired(ICompileUnit compileUnit, IDebugJob debugJob, params Object[] data)
		{
			// Does nothing unless the config switch is on, the compile unit is present and data
			// was passed.
			if (DebugInformationConfig.SaveValuesFromDIRecalculationFbdStl && compileUnit != null && data != null)
			{
				DlcLocater dlcLocater = compileUnit.Parent.DlcLocater();
				ICommandProcessor commandProcessor = dlcLocater.GetCommonService<ICommandProcessor>();
				ICommand command = commandProcessor.CreateCommand("IECPL.Plugin.SaveValuesFromDIRecalculationFbdStl");
				command.Arguments.Add("CompileUnit", compileUnit);
				command.Arguments.Add("Data", data);
				command.Arguments.Add("DebugJob", debugJob);
				commandProcessor.Execute(command);

				if (command.CommandResult.ReturnCode != CommandReturnCodes.Ok)
				{
					// A failing command turns the switch off for the whole process, so later
					// recalculations stop sending values.
					DebugInformationConfig.SaveValuesFromDIRecalculationFbdStl = false;
				}
			}
		}
		#endregion
		/// <summary>
		/// Converts a <c>ProgrammingLanguage</c> of an <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IFLDNet" />
		/// into a simplified programming language for debug info purposes.
		/// </summary>
		/// <param name="net">The related net.</param>
		/// <returns>Simplified programming language for debug info purposes.</returns>
		/// <exception cref="T:System.ArgumentNullException"><c>net</c> is a <c>null</c> reference.</exception>
		public static ProgrammingLanguage GetProgrammingLanguageForDebugInfo(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet net)
		{
			// The language value itself is mapped by the overload taking a ProgrammingLanguage,
			// which throws for unhandled languages.
			if (net == null)
			{
				throw new ArgumentNullException("net");
			}
			return GetProgrammingLanguageForDebugInfo(net.Language);
		}
		/// <summary>
		/// Converts a <c>ProgrammingLanguage</c> of an <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit" />
		/// into a simplified programming language for debug info purposes.
		/// </summary>
		/// <param name="compileUnit">The related compile unit.</param>
		/// <returns>Simplified programming language for debug info purposes.</returns>
		/// <exception cref="T:System.ArgumentNullException"><c>compileUnit</c> is a <c>null</c> reference.</exception>
		public static ProgrammingLanguage GetProgrammingLanguageForDebugInfo(ICompileUnit compileUnit)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}
			return GetProgrammingLanguageForDebugInfo(compileUnit.ProgrammingLanguage);
		}
	}
}
