using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Utilities.Tools;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.FLDiagram.LangConvert;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertBlock
{
	/// <summary>
	/// Base for block-wide conversion. The unit compiler factory is loaded once in the constructor
	/// and reused for all networks.
	/// </summary>
	internal abstract class CodeBlockLanguageConvertFrame : ILanguageConvertFrame, IDisposable
	{
		private readonly ICodeBlock m_CodeBlock;

		/// <summary>
		/// FeedbackContext to be used when <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock" />.FeedbackContext is <c>null</c>.
		/// </summary>
		private readonly IFeedbackContext m_DefaultFeedbackContext;

		private readonly IUnitCompilerFactory m_Factory;

		private IWorkingContext m_WorkingContext;

		private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;

		protected ICodeBlock CodeBlock
		{
			get
			{
				return this.m_CodeBlock;
			}
		}

		protected ProgrammingLanguage Language
		{
			get
			{
				return this.m_CodeBlock.Language;
			}
			set
			{
				this.m_CodeBlock.Language = value;
			}
		}

		protected IFeedbackContext CodeBlockFeedbackContext
		{
			get
			{
				return this.m_CodeBlock.FeedbackContext;
			}
			set
			{
				this.m_CodeBlock.FeedbackContext = value;
			}
		}

		/// <summary>
		/// <a href="PlcProjects._GetDefaultFeedbackContext">_DefaultFeedbackContext</a> to be used when <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock" />.FeedbackContext is <c>null</c>.
		/// </summary>
		/// <returns><a href="PlcProjects._GetDefaultFeedbackContext">_DefaultFeedbackContext</a></returns>
		protected IFeedbackContext GetDefaultFeedbackContext()
		{
			return this.m_DefaultFeedbackContext;
		}

		protected IWorkingContext WorkingContext
		{
			get
			{
				// Resolved lazily from the block's language services and cached on first use.
				return this.m_WorkingContext ?? (this.m_WorkingContext = (IWorkingContext)((ILanguageServiceProvider)this.CodeBlock).GetLanguageService(typeof(IWorkingContext)));
			}
		}

		protected IBlockLogicExtractionInterface BlockLogicExtractionInterface
		{
			get
			{
				return this.m_BlockLogicExtractionInterface ?? (this.m_BlockLogicExtractionInterface = this.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>());
			}
		}

		protected CodeBlockLanguageConvertFrame(ICodeBlock codeBlock, IFeedbackContext defaultFeedbackContext)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			this.m_CodeBlock = codeBlock;
			// May be null; callers then fall back to whatever the block carries.
			this.m_DefaultFeedbackContext = defaultFeedbackContext;

			// Load factory for creating units for block conversion.
			m_Factory = ((IBusinessLogicObject)codeBlock).CoreObject.LoadDlc<IUnitCompilerFactory>("IECPL.FLD.UnitCompiler");
		}

		/// <summary>
		/// Empty; the factory loaded in the constructor is not unloaded here.
		/// </summary>
		public void Dispose()
		{
		}

		public abstract bool ConvertTo(ProgrammingLanguage convertToLanguage);

		/// <summary>
		/// Convert <a href="PlcProjects._Unit">Unit</a> to <a href="PlcProjects._L_language">language</a>.
		/// </summary>
		/// <param name="unit">Compile unit to convert into another language. Must not be null.</param>
		/// <param name="language">Language into the compile unit should be converted into</param>
		/// <param name="sendEvents">Whether the method should send language change event.
		/// These events can include resource creation events and address updates events.
		/// It should only be set to false if the conversion assumes that everything works. </param>
		/// <returns><c>true</c> if conversion is possible, otherwise <c>false</c>.</returns>
		protected bool ConvertTo(ICompileUnit unit, ProgrammingLanguage language, bool sendEvents)
		{
			//nothing to do
			if (language == unit.ProgrammingLanguage)
				return true;

			//KOP, FUP can't convert to such language AND no such language can't convert to KOP, FUP
			if (!language.IsLanguageSupportedForLanguageConvert() || !(unit.ProgrammingLanguage).IsLanguageSupportedForLanguageConvert())
			{
				return false;
			}					 

			// The check uses the language of the block owning the unit, not the unit's own
			// language.
			bool bIsFldBlock = IsFld(unit.Parent.Language);
			// On Plus PLCs, FLD blocks refuse any conversion to or from STL.
			if (unit.Parent.PLC.IsPlusPLC && bIsFldBlock && (language == ProgrammingLanguage.STL || unit.ProgrammingLanguage == ProgrammingLanguage.STL))
			{
				return false;
			}
				
			//empty networks have only to switch it's language
			if (unit.IsEmpty)
			{
				// An empty network has no content to translate, so only its language is set and
				// its debug data dropped.
				unit.ProgrammingLanguage = language;
				// This code might be redundant because it is implemented in set <see cref="uPs.Welrator.PlcLanguages.BlockLogic.ICompileUnit"/>.ProgrammingLanguage
				if (unit.GetDebugUnitInformation(false) != null)
				{
					unit.DebugUnitInformation.Reset();
					unit.DebugUnitInformation.ReleaseDebugUnitSupplier();
				}
				return true;
			}
			else
			{
				return m_Factory.CreateUnitCompiler(unit).ConvertTo(language);
			}
		}

		private static bool IsFld(ProgrammingLanguage language)
		{
			return ProgrammingLanguageFLDExtension.IsAnyFLD(language);
		}

		protected IFLDBlockBracketForLanguageConvertOfDebugInfoFactory GetNewFLDBlockBracketForLanguageConvertOfDebugInfo()
		{
			return  m_CodeBlock.GetLanguageService<IFLDBlockBracketForLanguageConvertOfDebugInfoFactory>();
		}
	}
}
