/*
 * Converts a whole code block to another programming language one compile unit at a time, and
 * undoes the change if a unit cannot be converted to STL. ConvertTo runs inside nested scopes: an
 * ident manager registration and transaction, a timestamp lockout, and an L-stack language-switch
 * handler. Inside them it first runs CheckForLostComments, which may ask the user through
 * LogFeedback. It then passes each unit to the base ConvertTo. If a unit fails when the target is
 * STL, RollbackAlreadySwitchedCompileUnits restores the earlier units, refreshes the
 * language-string property adapter and logs a message. Otherwise the block and its loadable binary
 * take the new language, and debug data is reset unless debug information is cross-compiled.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Utilities.Tools;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.LangConvert;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.FBD;
using Siemens.Welrator.PlcLanguages.BlockLogic.IL;
using Siemens.Welrator.PlcLanguages.BlockLogic.LAD;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using System.Xml;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.FBDInternal;
using Siemens.Automation.ObjectFrame.Utilities;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertMigration;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertBlock
{
	internal sealed class ClassicCodeBlockLanguageConvertFrame : CodeBlockLanguageConvertFrame
	{
		/// <summary>
		/// Gets the <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IPropertyAdapterExtend" /> for the language string of a <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock" />.
		/// </summary>
		private readonly Func<IPropertyAdapterExtend> m_GetPropertyAdapterForLanguageString;

		/// <summary>
		/// How STL comments should be handled when a <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock" /> is converted into a another language.
		/// </summary>
		private readonly LoseingSTLCommentsBehavior m_LoseingSTLCommentsBehavior;

		/// <summary>
		/// Constructor for Unit tests. Therefore, internal.
		/// </summary>
		/// <param name="getPropertyAdapterForLanguageString">Provider for property adapter for collecting. Must not be null.</param>
		/// <param name="codeBlock">The code block. Must not be <c>null</c>.</param>
		/// <param name="defaultFeedbackContext">The feedback context to be used when no feedback context is set at CodeBlock.</param>
		internal ClassicCodeBlockLanguageConvertFrame(Func<IPropertyAdapterExtend> getPropertyAdapterForLanguageString, ICodeBlock codeBlock, IFeedbackContext defaultFeedbackContext, LoseingSTLCommentsBehavior loseingSTLCommentsBehavior) : base(codeBlock, defaultFeedbackContext)
		{
			// ResetPropertyAdapter calls this delegate without a null check, so a null must be
			// rejected here.
			if (getPropertyAdapterForLanguageString == null)
			{
				throw new ArgumentNullException("getPropertyAdapterForLanguageString");
			}

			this.m_GetPropertyAdapterForLanguageString = getPropertyAdapterForLanguageString;
			// Only used when converting from STL to KOP or FUP, to decide whether STL comments are
			// dropped, kept (which cancels the conversion) or left for the user to decide.
			this.m_LoseingSTLCommentsBehavior = loseingSTLCommentsBehavior;
		}

		public override bool ConvertTo(ProgrammingLanguage convertToLanguage)
		{
			// Captured before any unit is switched so that a rollback can return the converted
			// units to the block's original language.
			ProgrammingLanguage origBlockLanguage = this.Language;
			bool debugInformationCrossCompileIsActive;
			IIdentManager identManager = (IIdentManager)this.CodeBlock.IdentManager;
			// The using scopes are released in reverse order on every exit, including the early
			// returns below.
			using (identManager.Register(IdentManagerRegisterMode.DontCloseTransaction))
			{
				using (identManager.OpenTransaction())
				{
					using (this.CodeBlock.TimeStamps.LockoutChanges())
					{
						using (var lStackLanguageSwitchContextHandler = new LStackLanguageSwitchContextHandler(identManager))
						{
							lStackLanguageSwitchContextHandler.InitForLanguageSwitch();
							// The check runs before any unit is touched, so a refusal returns
							// false and leaves the block's language and units as they were.
							if (!this.CheckForLostComments(convertToLanguage))
							{
								return false;
							}
							ICompileUnitCollection compileUnits = (this.CodeBlock).CompileUnits;
							using (IFLDBlockBracketForLanguageConvertOfDebugInfo newFLDBlockBracketForLanguageConvertOfDebugInfo = this.GetNewFLDBlockBracketForLanguageConvertOfDebugInfo().GetNewFLDBlockBracketForLanguageConvertOfDebugInfo(this.Language, convertToLanguage))
							{
								// Stored in a variable because it is needed at the end of the
								// method, after this bracket and all enclosing scopes have been
								// disposed.
								debugInformationCrossCompileIsActive = newFLDBlockBracketForLanguageConvertOfDebugInfo.DebugInformationCrossCompileIsActive;
								bool borrowedDefaultFeedbackContext = false;
								// A default feedback context is attached only for the duration of
								// the loop; borrowedDefaultFeedbackContext remembers that it was borrowed so it is removed
								// again on both the success and the failure path.
								if (this.CodeBlockFeedbackContext == null)
								{
									this.CodeBlockFeedbackContext = this.GetDefaultFeedbackContext();
									borrowedDefaultFeedbackContext = true;
								}
								// Example: with three units where unit 2 fails and the target is
								// STL, units 0 and 1 are converted back and unit 2 is named in the
								// feedback message.
								for (int i = 0; i < compileUnits.Count; i++)
								{
									ICompileUnit unit = compileUnits[i];

									// Only a failure with STL as the target stops the loop. For
									// other targets a false result is ignored, the loop continues
									// and the block language is still set. Events are not sent
									// (false) for the per-unit conversion.
									if (!this.ConvertTo(unit, convertToLanguage, false) && convertToLanguage == ProgrammingLanguage.STL)
									{
										this.RollbackAlreadySwitchedCompileUnits(origBlockLanguage, compileUnits, i);
										if (borrowedDefaultFeedbackContext)
										{
											this.CodeBlockFeedbackContext = null;
										}
										return false;
									}
								}
								if (borrowedDefaultFeedbackContext)
								{
									this.CodeBlockFeedbackContext = null;
								}
							}
							// The block language is set only after the loop, so the rollback path
							// never changes it.
							this.Language = convertToLanguage;
							// A block may have no loadable binary; when it has one, its language
							// is kept in step with the block.
							if (base.CodeBlock.LoadableBinary != null)
							{
								((IClassicLoadableBinaryInternal)base.CodeBlock.LoadableBinary).SetLanguage(convertToLanguage);
							}
							
						}
					}
				}
			}
			// If debug information is not cross-compiled, the loadable timestamp is set to
			// default(DateTime) and the block's debug information is reset.
			if (!debugInformationCrossCompileIsActive)
			{
				this.CodeBlock.TimeStamps.Set(TimestampType.Loadable, default(DateTime));
				this.CodeBlock.DebugBlockInformation.Reset();
			}
			return true;
		}

		private void RollbackAlreadySwitchedCompileUnits(ProgrammingLanguage origBlockLanguage, ICompileUnitCollection units, int unitIndex)
		{
			// The upper bound excludes unitIndex because the failing unit returned false and was
			// not switched; with unitIndex 0 nothing is converted back.
			for (int i = 0; i < unitIndex; i++)
			{
				units[i].ConvertTo(origBlockLanguage, false);
			}
			// Fires a property-changed event for the language string with a null argument.
			this.ResetPropertyAdapter();
			// ConvertTo attaches the default context before the loop, so this is null only if the
			// default context itself is null.
			if (this.CodeBlockFeedbackContext != null)
			{
				ICompileUnit compileUnit = units[unitIndex];
				// The location points at the failing unit by its RefID, and the block name is the
				// single message parameter.
				MessageCellParameters cellParameters = new MessageCellParameters(this.BlockLogicExtractionInterface.CreateStandardLocationNavigatorFactory().Create(this.CodeBlock, compileUnit.RefID, -1, 1), new object[1]
				{
					((IIECPLObject)this.CodeBlock).Name
				});
				this.CodeBlockFeedbackContext.Log("FeedbackBlocklogic", "BL_LanguageSwitchNotPossible", DisplayStrategy.Dialog, cellParameters);
			}
		}

		private void ResetPropertyAdapter()
		{
			// A null adapter is treated as an error and raises NetException rather than being
			// skipped.
			IPropertyAdapterExtend propertyAdapterExtend = this.m_GetPropertyAdapterForLanguageString();
			if (propertyAdapterExtend == null)
			{
				throw new NetException("Did not get property adapter for 'LanguageString'.");
			}
			propertyAdapterExtend.FirePropertyChangedEvent(null);
		}

		private bool CheckForLostComments(ProgrammingLanguage convertToLanguage)
		{
			// When converting KOP or FUP to STL and a unit contains "DictId", the user is asked;
			// any answer other than Yes cancels the conversion.
			if (convertToLanguage == ProgrammingLanguage.STL && (this.Language == ProgrammingLanguage.KOP || this.Language == ProgrammingLanguage.FUP) && this.HasFlgComments() && this.LogFeedback("BL_COMMENTS_WILL_BE_LOST_KOPFUP", "BL_COMMENTS_WILL_BE_LOST_TITLE") != FeedbackService.ConfirmationResult.Yes)
			{
				return false;
			}
			// When converting STL to KOP or FUP and STL comments exist, DeleteSTLComments proceeds
			// without asking, KeepSTLComments cancels, and any other value asks the user and
			// continues only on Yes.
			if (this.Language == ProgrammingLanguage.STL && (convertToLanguage == ProgrammingLanguage.KOP || convertToLanguage == ProgrammingLanguage.FUP) && ClassicCodeBlockLanguageConvertFrame.HasAwlComments(this.CodeBlock))
			{
				switch (this.m_LoseingSTLCommentsBehavior)
				{
				case LoseingSTLCommentsBehavior.DeleteSTLComments:
					return true;
				case LoseingSTLCommentsBehavior.KeepSTLComments:
					return false;
				default:
					if (this.LogFeedback("BL_COMMENTS_WILL_BE_LOST_AWL", "BL_COMMENTS_WILL_BE_LOST_TITLE") != FeedbackService.ConfirmationResult.Yes)
					{
						return false;
					}
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Swaps in the given title for this one message and restores the previous title
		/// afterwards. A default feedback context assigned here stays attached to the block.
		/// </summary>
		private FeedbackService.ConfirmationResult LogFeedback(string logMessageID, string titleID)
		{
			if (this.CodeBlockFeedbackContext == null)
			{
				this.CodeBlockFeedbackContext = this.GetDefaultFeedbackContext();
			}
			MultiLanguageString titleMultiLanguageString = this.CodeBlockFeedbackContext.TitleMultiLanguageString;
			if (titleID != null)
			{
				this.CodeBlockFeedbackContext.TitleMultiLanguageString = new MultiLanguageString(titleID, "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic");
			}
			// The MessageBox strategy is what lets the caller read a Yes/No style confirmation
			// result.
			FeedbackService.ConfirmationResult confirmationResult = this.CodeBlockFeedbackContext.Log("FeedbackBlocklogic", logMessageID, DisplayStrategy.MessageBox).ConfirmationResult;
			this.CodeBlockFeedbackContext.TitleMultiLanguageString = titleMultiLanguageString;
			return confirmationResult;
		}

		private bool HasFlgComments()
		{
			foreach (ICompileUnit unit in CodeBlock.CompileUnits)
			{
				// Detection is a plain substring test on each unit's XML. The first match returns
				// true, and a block with no units returns false.
				if (unit.Xml.Contains("DictId")) return true;
			}

			return false;
		}

		/// <summary>
		/// Public and static so it can be called without a frame. It matches the substrings "&lt;LC
		/// " or "&lt;BC " in the unit XML; because of the trailing space, a tag such as "&lt;LCX"
		/// does not match.
		/// </summary>
		public static bool HasAwlComments(ICodeBlock codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			foreach (ICompileUnit compileUnit in codeBlock.CompileUnits)
			{
				string xml = compileUnit.Xml;
				if (xml.Contains("<LC "))
				{
					return true;
				}
				if (xml.Contains("<BC "))
				{
					return true;
				}
			}
			return false;
		}
	}
}
