namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertBlock
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Globalization;
	using global::Siemens.Automation.CommonServices;
	using global::Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using global::Siemens.Welrator.Lang.BlockHandling.DOLInternal.LanguageConvertBlock;
	using global::Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Workflow;
	using global::Siemens.Welrator.Lang.FLDiagram.DebugInfo;
	using global::Siemens.Welrator.Lang.FLDiagram.Main.DOLTypes;
	using global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
	using global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
	using global::Siemens.Welrator.Lang.Model.Converter.IlToFbd;
	using global::Siemens.Welrator.Lang.Model.FbdTypes;
	using global::Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
	using global::Siemens.Welrator.PlcLanguages.BlockLogic;
	using global::Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using global::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using global::Siemens.Automation.ObjectFrame;

	/// <summary>
	/// This implementation of the <see name="ILanguageConversionBlockFrame"/> manages the conversion procedure 
	/// of a code block into another <see cref="Language"/>. 
	/// </summary>
	internal sealed class PlusCodeBlockLanguageConvertFrame : CodeBlockLanguageConvertFrame
	{
		/// <summary>
		/// The identifier constant to get the network title.
		/// </summary>
		public const string c_NetworkTitle = "S7_NetworkTitle";

		/// <summary>
		/// The identifier constant to get the network comment.
		/// </summary>
		public const string c_NetworkComment = "S7_NetworkComment";

		/// <summary>
		/// The identifier constant to get the block title.
		/// </summary>
		internal const string c_S7Blocktitle = "S7_BlockTitle";

		/// <summary>
		/// The identifier constant to get the block comment
		/// </summary>
		internal const string c_S7Blockcomment = "S7_BlockComment";

		/// <summary>
		/// Constructor of the <see name="PlusCodeBlockLanguageConvertFrame"/> class.
		/// </summary>
		/// <param name="codeBlock">Source block.</param>
		/// <param name="defaultFeedbackContext">A feedback context to assign a feedback context to networks which don't have an own one, cannot be null.</param>
		public PlusCodeBlockLanguageConvertFrame(ICodeBlock codeBlock, IFeedbackContext defaultFeedbackContext) : base(codeBlock, defaultFeedbackContext) { }

		/// <summary>
		/// Convert the <see cref="ICodeBlock"/> into the given programming language.
		/// </summary>
		/// <param name="convertToLanguage">The target language.</param>
		/// <returns>true if successful</returns>
		public override bool ConvertTo(ProgrammingLanguage convertToLanguage)
		{
			// Captured before conversion because this.Language is overwritten further down, and
			// the debug-info bracket needs the source language.
			ProgrammingLanguage actualLanguage	= this.Language;

			// Assigned inside the bracket scope but read only after every scope has closed.
			bool debugInformationCrossCompileIsActive;
			
			IIdentManager identManager = (IIdentManager)CodeBlock.IdentManager;
			// The scopes nest as timestamp lockout, ident manager registration, then transaction,
			// and are disposed in reverse order.
			using (CodeBlock.TimeStamps.LockoutChanges())
			{
				using (((IBaseIdentManager)identManager).Register(IdentManagerRegisterMode.Idle))
				{
					using (((IIdentManagerExternal)identManager).OpenTransaction())
					{
						// Paired with DoPostCompileProcedures and ResumeLStackAccountingForUser at
						// the end of the transaction.
						identManager.DoPreCompileProcedures();
						identManager.SuspendLStackAccountingForUser();

						// The target is updated only when the check fails.
						if (!this.CodeBlock.GetCompilerSettings().CheckTarget())
						{
							this.CodeBlock.GetCompilerSettings().UpdateTarget();
						}

						ICompileUnitCollection networks = CodeBlock.CompileUnits;
						// Null when no IMlcEnvironmentFactory is resolved; then no translation ids
						// are created at all.
						IMlcMapper mlcMapper = CodeBlock.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>()?.GetMlcMapper(CodeBlock.GetWorkingContext(), CodeBlock.CoreObject);

						using (IFLDBlockBracketForLanguageConvertOfDebugInfo debugInformationCrossCompile = this.GetNewFLDBlockBracketForLanguageConvertOfDebugInfo().GetNewFLDBlockBracketForLanguageConvertOfDebugInfo(actualLanguage, convertToLanguage))
						{
							debugInformationCrossCompileIsActive = debugInformationCrossCompile.DebugInformationCrossCompileIsActive;
							bool textLadDefaultFeedbackContextDisposeResult = false;
							// A default context is assigned only when none is set, and cleared
							// afterwards only if it was assigned here, so a caller's own context
							// is left in place.
							if (this.CodeBlockFeedbackContext == null)
							{
								this.CodeBlockFeedbackContext = this.GetDefaultFeedbackContext();
								textLadDefaultFeedbackContextDisposeResult = true;
							}
							foreach (ICompileUnit network in networks)
							{
								this.ConvertTo(network, convertToLanguage, false);

								if (mlcMapper != null)
								{
									CreateMlcIdsForNetwork(mlcMapper, network);
								}
							}
							if (textLadDefaultFeedbackContextDisposeResult)
							{
								this.CodeBlockFeedbackContext = null;
							}
						}

						// Set only after every network is converted and the debug-info bracket is
						// disposed, but before the header and interface ids are created.
						this.Language = convertToLanguage;

						if (mlcMapper != null)
						{
							CreateMlcIdsForBlockHeader(mlcMapper);

							CreateMlcIdsForInterfaceVariables(mlcMapper);
						}

						identManager.DoPostCompileProcedures();
						identManager.ResumeLStackAccountingForUser();
						identManager.Purge();
					}
				}
			}

			// Runs after all scopes are disposed. When debug data was not carried over and a
			// loadable binary exists, the TextLad timestamp is set to DateTime.MinValue and the
			// block debug information is reset.
			if (!debugInformationCrossCompileIsActive && CodeBlock.LoadableBinary != null)
			{
				CodeBlock.TimeStamps.Set(TimestampType.TextLad, DateTime.MinValue);

				CodeBlock.DebugBlockInformation.Reset();
			}

			return true;
		}

		/// <summary>
		/// Create network title / comment and element comment ids for MlcMapper by unit
		/// </summary>
		/// <param name="mlcMapper">MlcMapper instance</param>
		/// <param name="unit">Compile unit</param>
		private void CreateMlcIdsForNetwork(IMlcMapper mlcMapper, ICompileUnit unit)
		{
			if (CommentAvailableInAnyCulture((unit.TitleDictionary)) && mlcMapper != null)
			{   // title
				mlcMapper.Create(c_NetworkTitle, unit.RefID, MlcContextType.CompileUnit);
			}

			if (CommentAvailableInAnyCulture((unit.CommentDictionary))	&& mlcMapper != null)
			{   // comment
				mlcMapper.Create(c_NetworkComment, unit.RefID, MlcContextType.CompileUnit);
			}

			// Each element comment is keyed by an int, which becomes the translation id as a
			// string, e.g. key 3 gives "3".
			foreach (KeyValuePair<int, ICoreTextDataAccess> elementComment in ((IElementCommentDictionary)(unit)).EnumerateElementComments())
			{
				if (CommentAvailableInAnyCulture(elementComment.Value)	&& mlcMapper != null)
				{
					mlcMapper.Create(elementComment.Key.ToString(), unit.RefID, MlcContextType.Instruction);
				}
			}
		}

		/// <summary>
		/// Create block title / comment ids for MlcMapper
		/// </summary>
		/// <param name="mlcMapper">MlcMapper instance</param>
		private void CreateMlcIdsForBlockHeader(IMlcMapper mlcMapper)
		{
			if (CommentAvailableInAnyCulture(this.CodeBlock.Header.TitleDictionary) && mlcMapper != null)
			{   // title
				mlcMapper.Create(c_S7Blocktitle, MlcContextType.Block);
			}

			if (CommentAvailableInAnyCulture(this.CodeBlock.Header.CommentDictionary) && mlcMapper != null)
			{   // comment
				mlcMapper.Create(c_S7Blockcomment, MlcContextType.Block);
			}
		}

		/// <summary>
		/// Creates MlcIds for the children of the interface entries which have a comment in any culture.
		/// </summary>
		/// <param name="mlcMapper">MlcMapper instance</param>
		private void CreateMlcIdsForInterfaceVariables(IMlcMapper mlcMapper)
		{
			// Only the direct children of each member are checked, not the members themselves or
			// deeper levels.
			IMemberDataView interfacVariables = CodeBlock.BlockInterface.CreateDataView(ViewElements.AllStandard);
			if (interfacVariables != null)
			{
				foreach (IMember interFaceVar in interfacVariables)
				{
					// Members without children are skipped.
					if (interFaceVar.Children != null && interFaceVar.Children.Count > 0)
					{
						foreach (IMember structMember in interFaceVar.Children)
						{
							if (CommentAvailableInAnyCulture(structMember.GetComments(CommentSource.Self, false)))
							{
								mlcMapper.Create(structMember.Id.ToString(), MlcContextType.Variable);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Check if comment exists have any culture
		/// </summary>
		/// <param name="keyValuePairs">Comments of block</param>
		/// <returns>Return true if comment for any culture is existing</returns>
		private bool CommentAvailableInAnyCulture(IDictionary<CultureInfo, string> keyValuePairs)
		{
			// An empty dictionary gives false. Whitespace-only values do not count as a comment.
			foreach (KeyValuePair<CultureInfo, string> comment in keyValuePairs)
			{
				if (!string.IsNullOrWhiteSpace(comment.Value))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check if comment exists have any culture
		/// </summary>
		/// <param name="coreTextDataAccess">Comments of block</param>
		/// <returns>Return true if comment for any culture is existing</returns>
		private bool CommentAvailableInAnyCulture(ICoreTextDataAccess coreTextDataAccess)
		{
			// A null text access or null culture list gives false.
			CultureInfo[] cultures = coreTextDataAccess?.GetAllCultures();
			if (cultures != null)
			{
				foreach (CultureInfo culture in cultures)
				{
					if (!string.IsNullOrWhiteSpace(coreTextDataAccess?[culture]))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
