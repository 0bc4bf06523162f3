/*
 * Converts one code block during migration and reports networks that end up in a language other
 * than the one expected for them. Callers register expectations per compile unit with
 * AddExpectedLanguage and then call DoLanguageConvert. DoLanguageConvert sets up a feedback
 * context and converts a non-STL block back to its own language under narrowed message settings.
 * It then logs each mismatching network under one parent message, runs the STL networks through a
 * statement compiler and clears the expectations. The extraction interface, ident info and
 * navigator factory are created on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertBlock;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using MessageClass = Siemens.Automation.CommonServices.MessageClass;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertMigration
{
	internal sealed partial class MigrationLanuageConvertFrame : ILanguageConvertForMigration
	{
		private readonly ICodeBlock m_CodeBlock;
		private readonly IWorkingContext m_WorkingContext;
		/// <summary>
		/// This field and the next two are filled on first use by their matching properties.
		/// </summary>
		private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
		private IIdentInfo m_IdentInfo;
		private IStandardLocationNavigatorFactory m_StandardLocationNavigator;
		private const int c_StlCopileunitInLadFbdBlock_help = 146;

		/// <summary>
		/// Keyed by compile unit. It is read when mismatches are logged and cleared at the end of
		/// DoLanguageConvert.
		/// </summary>
		private readonly PEDictionary<ICompileUnit, NetworkExpectation> m_ExpectedLanguages =
			new PEDictionary<ICompileUnit, NetworkExpectation>();

		/// <summary>
		/// These are the only classes whose list and box settings are saved and restored. The save
		/// methods use Dictionary.Add, so a class listed twice would throw.
		/// </summary>
		private readonly MessageClass[] m_ShownErrors =
		{
			MessageClass.BlockDoesNotExist, MessageClass.Warning, MessageClass.Error,
			MessageClass.Reject, MessageClass.Fatal, MessageClass.ReferenceNotFound, MessageClass.BlockError,
			MessageClass.ProgrammingLanguageConflict, MessageClass.CommentGenerated, MessageClass.NotSupportedInClassic, MessageClass.Info,
			MessageClass.OutOfMemory
		};

		public MigrationLanuageConvertFrame(ICodeBlock codeBlock, IWorkingContext workingContext)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException(nameof(codeBlock));
			}

			if (workingContext == null)
			{
				throw new ArgumentNullException(nameof(workingContext));
			}

			m_CodeBlock = codeBlock;
			m_WorkingContext = workingContext;
		}

		private IBlockLogicExtractionInterface BlockLogicExtractionInterface =>
			m_BlockLogicExtractionInterface ?? (m_BlockLogicExtractionInterface =
													m_WorkingContext
														.DlcResolver
														.Get<IBlockLogicExtractionInterface>());

		private IIdentInfo IdentInfo => m_IdentInfo ?? (m_IdentInfo = BlockLogicExtractionInterface.CreateIdentInfo());

		private IStandardLocationNavigatorFactory StandardLocationNavigator
		{
			get
			{
				// The extraction interface must also implement ILocationNavigatorFactoryProvider,
				// or the cast throws.
				return m_StandardLocationNavigator ??
					   (m_StandardLocationNavigator =
							((ILocationNavigatorFactoryProvider)BlockLogicExtractionInterface)
							.CreateStandardLocationNavigatorFactory());
			}
		}

		/// <summary>
		/// The returned handle restores the saved settings when disposed, so callers wrap their
		/// work in using. Adding to the list is switched off first, then switched on again only for
		/// the classes passed. For example, ConvertBlockLanguage passes ReferenceNotFound and
		/// Error, so only those reach the list, and no message box is shown.
		/// </summary>
		private IDisposable AdjustMessageListSettings(IFeedbackContext feedbackContext, bool shallDisplayMessageBox,
													  params MessageClass[] shallAddToMessageList)
		{
			if (feedbackContext == null)
			{
				throw new ArgumentNullException(nameof(feedbackContext));
			}

			var messageSettings = SaveMessageListSettings(feedbackContext);
			var boxSettings = SaveMessageBoxSettings(feedbackContext);

			feedbackContext.SetShallAddToMessageList(false);
			feedbackContext.SetShallDisplayMessageBox(shallDisplayMessageBox);

			if (shallAddToMessageList != null)
			{
				foreach (var messageClass in shallAddToMessageList)
				{
					feedbackContext.SetShallAddToMessageList(messageClass, true);
				}
			}

			return OnDispose.Invoke(
				delegate
				{
					RestoreMessageListSettings(messageSettings, feedbackContext);
					RestoreMessageBoxSettings(boxSettings, feedbackContext);
				});
		}

		/// <summary>
		/// Blocks whose language is STL are left unchanged.
		/// </summary>
		private void ConvertBlockLanguage(IFeedbackContext feedbackContext)
		{
			var blockLanguage = m_CodeBlock.Language;
			if (!IdentInfo.IsProgrammingLanguageSTL(blockLanguage))
			{
				using (AdjustMessageListSettings(feedbackContext, false,
												 MessageClass.ReferenceNotFound, MessageClass.Error))
				{
					ConvertBlockTo(feedbackContext, blockLanguage);
				}
			}
		}

		private void ConvertBlockTo(IFeedbackContext feedbackContext,
									ProgrammingLanguage expectedBlockLanguage)
		{
			// The block is marked STL before the frame runs. Afterwards it is set to the requested
			// language if the frame left it elsewhere, so it never stays STL. For a LAD block:
			// STL, then ConvertTo(LAD), then LAD is forced if needed.
			m_CodeBlock.Language = ProgrammingLanguage.STL;
			using (IDisposable languageConvertor = new ClassicCodeBlockLanguageConvertFrame(
					   delegate
					   {
						   return
							   (IPropertyAdapterExtend)
							   m_CodeBlock.GetLanguageService<IIecplPropertyContainer>()["LanguageString"];
					   }, m_CodeBlock, feedbackContext, LoseingSTLCommentsBehavior.DeleteSTLComments))
			{
				((ILanguageConvertFrame)languageConvertor).ConvertTo(expectedBlockLanguage);
			}

			if (m_CodeBlock.Language != expectedBlockLanguage)
			{
				m_CodeBlock.Language = expectedBlockLanguage;
			}
		}

		private void LogErrorMessageForNetworksInWrongLanguage(
			LogErrorMessageForNetworkInWrongLanguage messageLogger,
			IFeedbackContext feedbackContext)
		{
			// Materialised once, so Any and the loop do not each run the lazy query.
			var networks = GetNetworksWithUnexpectedProgramingLanguage().ToList();
			if (networks.Any())
			{
				// ProgrammingLanguageConflict is added here because the mismatch messages are
				// logged in that class.
				using (AdjustMessageListSettings(feedbackContext, false,
												 MessageClass.ReferenceNotFound, MessageClass.Error,
												 MessageClass.ProgrammingLanguageConflict))
				{
					foreach (var networkExpectation in networks)
					{
						messageLogger(networkExpectation);
					}
				}
			}
		}

		private void LogMessageForDifferentNetworkLanguage(IMessageCell parentMessage, IFeedbackContext feedbackContext,
														   NetworkExpectation networkExpectation)
		{
			var message =
				(MultiLanguageString)BlockLogicResource.GetFeedbackString(
					GetErrorMessageRessourceNameForNetworkInWrongLanguage(networkExpectation),
					new object[] { networkExpectation.NetworkNumber });

			var msg = feedbackContext.LogDirect(MessageClass.ProgrammingLanguageConflict, 0, 0,
												message, null,
												false, null, c_StlCopileunitInLadFbdBlock_help, "ErrorPEMig", false,
												null, null, 0, 0, null, null, parentMessage);
			// A navigator to the network's compile unit is attached only when LogDirect returned a
			// message.
			if (msg != null)
			{
				msg.LocationNavigator = StandardLocationNavigator.Create(m_CodeBlock,
																		 networkExpectation.CompileUnit.RefID, 0, 1);
			}
		}

		/// <summary>
		/// Yields lazily for each compile unit that has a non-null entry and whose current language
		/// differs from the expected one; units without an entry are skipped. For example, a unit
		/// expected as LAD but still STL is yielded.
		/// </summary>
		private IEnumerable<NetworkExpectation> GetNetworksWithUnexpectedProgramingLanguage()
		{
			foreach (var compileUnit in m_CodeBlock.CompileUnits)
			{
				NetworkExpectation networkExpectation;
				if (m_ExpectedLanguages.TryGetValue(compileUnit, out networkExpectation) && networkExpectation != null &&
					networkExpectation.ExpectedNetworkLanguage != compileUnit.ProgrammingLanguage)
				{
					yield return networkExpectation;
				}
			}
		}

		private static string GetErrorMessageRessourceNameForNetworkInWrongLanguage(
			NetworkExpectation networkExpectation)
		{
			// Expected LAD, F_LAD or LAD_IEC gives SwitchToLadNotPossible. Expected STL or F_STL
			// is resolved by the actual language, so expected STL with actual FBD gives
			// STLSwitchedToFBD. Any other expected language gives SwitchToFbdNotPossible.
			switch (networkExpectation.ExpectedNetworkLanguage)
			{
				case ProgrammingLanguage.LAD:
				case ProgrammingLanguage.F_LAD:
				case ProgrammingLanguage.LAD_IEC:
					return "SwitchToLadNotPossible";

				case ProgrammingLanguage.STL:
				case ProgrammingLanguage.F_STL:
					switch (networkExpectation.CompileUnit.ProgrammingLanguage)
					{
						case ProgrammingLanguage.LAD:
						case ProgrammingLanguage.F_LAD:
						case ProgrammingLanguage.LAD_IEC:
						case ProgrammingLanguage.LAD_CLASSIC:
							return "STLSwitchedToLAD";
						default:
							return "STLSwitchedToFBD";
					}

				default:
					return "SwitchToFbdNotPossible";
			}
		}

		/// <summary>
		/// Takes one entry per class in m_ShownErrors, so the restore methods find every key they
		/// read.
		/// </summary>
		private IDictionary<MessageClass, bool> SaveMessageListSettings(IFeedbackContext feedbackContext)
		{
			IDictionary<MessageClass, bool> settings = new Dictionary<MessageClass, bool>(m_ShownErrors.Length);
			foreach (var messageClass in m_ShownErrors)
			{
				settings.Add(messageClass, feedbackContext.GetShallAddToMessageList(messageClass));
			}
			return settings;
		}

		private void RestoreMessageListSettings(IDictionary<MessageClass, bool> settings,
												IFeedbackContext feedbackContext)
		{
			foreach (var messageClass in m_ShownErrors)
			{
				feedbackContext.SetShallAddToMessageList(messageClass, settings[messageClass]);
			}
		}

		private IDictionary<MessageClass, bool> SaveMessageBoxSettings(IFeedbackContext feedbackContext)
		{
			IDictionary<MessageClass, bool> settings = new Dictionary<MessageClass, bool>(m_ShownErrors.Length);
			foreach (var messageClass in m_ShownErrors)
			{
				settings.Add(messageClass, feedbackContext.GetShallDisplayMessageBox(messageClass));
			}
			return settings;
		}

		private void RestoreMessageBoxSettings(IDictionary<MessageClass, bool> settings,
											   IFeedbackContext feedbackContext)
		{
			foreach (var messageClass in m_ShownErrors)
			{
				feedbackContext.SetShallDisplayMessageBox(messageClass, settings[messageClass]);
			}
		}

		/// <summary>
		/// The stored entry keeps the network number used in the logged message. It stays until
		/// DoLanguageConvert clears the table.
		/// </summary>
		public void AddExpectedLanguage(ICompileUnit compileUnit, ProgrammingLanguage expectedLanguage,
										int compileUnitNumber)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException(nameof(compileUnit));
			}
			m_ExpectedLanguages.Add(compileUnit,
									new NetworkExpectation
									{
										CompileUnit = compileUnit,
										ExpectedNetworkLanguage = expectedLanguage,
										NetworkNumber = compileUnitNumber
									});
		}

		/// <summary>
		/// Each STL compile unit must be an ICompileUnitInternal. The block's feedback context is
		/// taken off only around SetXml and set back before the cross-reference locations are
		/// updated.
		/// </summary>
		private void UpdateSTLNetworks()
		{
			foreach (ICompileUnitInternal stlCompileUnit in m_CodeBlock.CompileUnits.Where(a => IdentInfo.IsProgrammingLanguageSTL(a.ProgrammingLanguage)))
			{
				// workaround for PLC-86382 (FC: Reparse awl statementlists during FBD and Plus Source to Multi Update)
				IFeedbackContext attachedFeedbackContext = null; // workaround may not be reported
				if (m_CodeBlock.FeedbackContext != null)
				{
					// A non-null block context must implement IIecplFeedbackContext. After SetXml,
					// the block holds that context's attached context rather than the one it had
					// before.
					attachedFeedbackContext = ((IIecplFeedbackContext)m_CodeBlock.FeedbackContext).AttachedFeedbackContext;
					m_CodeBlock.FeedbackContext = null;
				}

				var awlStatmentCompiler = BlockLogicExtractionInterface.CreateAwlStatmentCompiler(stlCompileUnit, false);
				awlStatmentCompiler.SetXml(false, false, false, false, true); 

				// preserve context for further processing (the will be part of the document object from kernel)
				if (attachedFeedbackContext != null)
				{
					m_CodeBlock.FeedbackContext = attachedFeedbackContext;
				}

				awlStatmentCompiler.UpdateXRefLocations();
				//Set the STL network to be valid.
				awlStatmentCompiler.GetXmlToCompileUnit(true);
			}
		}
		
		/// <summary>
		/// The conversion's errors go to the block's feedback context; a block without one gets the default context
		/// of the feedback service while the conversion runs (disposing the result takes it off again). Networks left
		/// in another language are reported below one parent message naming the block, logged with the first of them.
		/// </summary>
		private IDisposable UseFeedbackContextForErrorsAndAddParentMessage(out LogErrorMessageForNetworkInWrongLanguage messageLogger,
																		   out IFeedbackContext defaultContext)
		{
			// The block's own context is used when present; the service default is used only when
			// the block has none.
			IFeedbackContext feedbackContext = m_CodeBlock.FeedbackContext ??
											   WorkingContextExtensionFacade.Instance.GetCommonService<IFeedbackService>(m_WorkingContext).DefaultContext;
			bool attached = m_CodeBlock.FeedbackContext == null;
			if (attached)
			{
				m_CodeBlock.FeedbackContext = feedbackContext;
			}

			IMessageCell parentMessage = null;
			defaultContext = feedbackContext;
			messageLogger = delegate(NetworkExpectation networkExpectation)
			{
				if (parentMessage == null)
				{
					parentMessage = feedbackContext.LogDirect(MessageClass.ProgrammingLanguageConflict, 0, 0,
															  new MultiLanguageString(m_CodeBlock.Name), null, false,
															  StandardLocationNavigator.Create(m_CodeBlock));
				}
				LogMessageForDifferentNetworkLanguage(parentMessage, feedbackContext, networkExpectation);
			};

			return OnDispose.Invoke(
				delegate
				{
					if (attached)
					{
						m_CodeBlock.FeedbackContext = null;
					}
				});
		}

		/// <summary>
		/// The context is set first so conversion and logging both use it. Mismatches are checked
		/// after conversion so the compile units' final languages are compared. Clearing the
		/// expectations makes a later call start empty.
		/// </summary>
		public void DoLanguageConvert()
		{
			LogErrorMessageForNetworkInWrongLanguage messageLogger;
			IFeedbackContext defaultContext;
			using (UseFeedbackContextForErrorsAndAddParentMessage(out messageLogger, out defaultContext))
			{
				ConvertBlockLanguage(defaultContext);
				LogErrorMessageForNetworksInWrongLanguage(messageLogger, defaultContext);
				UpdateSTLNetworks();
				m_ExpectedLanguages.Clear();
			}
		}

		/// <summary>
		/// The callback type handed out by UseFeedbackContextForErrorsAndAddParentMessage; it is
		/// called once per mismatching network.
		/// </summary>
		private delegate void LogErrorMessageForNetworkInWrongLanguage(NetworkExpectation networkExpectation);
	}
}
