/*
 * Converts a single compile unit to another programming language. If the unit is already in that
 * language it returns true. If either language does not support conversion it returns false. An
 * empty unit only has its language switched and its debug information reset. For any other unit, a
 * unit compiler factory is loaded from the parent's DLC locater. The conversion then runs inside
 * an ident manager transaction and an L-stack language-switch handler, and the factory is unloaded
 * afterwards.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Utilities.Tools;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertCompileUnit
{
	internal class CompileUnitLanguageConvertFrame : ILanguageConvertFrame
	{
		private readonly ICompileUnit m_CompileUnit;

		public CompileUnitLanguageConvertFrame(ICompileUnit compileUnit)
		{
			if (compileUnit == null)
				throw new ArgumentNullException("compileUnit");

			m_CompileUnit = compileUnit;
		}

		public bool ConvertTo(ProgrammingLanguage language)
		{
			//nothing to do
			if (language == m_CompileUnit.ProgrammingLanguage)
				return true;

			//KOP, FUP can't convert to such language AND no such language can't convert to KOP, FUP
			if (
				!language.IsLanguageSupportedForLanguageConvert() ||
				!(m_CompileUnit.ProgrammingLanguage).IsLanguageSupportedForLanguageConvert())
			{
				return false;
			}

			//empty networks have only to switch it's language
			if (m_CompileUnit.IsEmpty)
			{
				// Empty units carry no logic, so no unit compiler or transaction is needed.
				m_CompileUnit.ProgrammingLanguage = language;
				// This code might be redundant because it is implemented in set <see cref="uPs.Welrator.PlcLanguages.BlockLogic.ICompileUnit"/>.ProgrammingLanguage
				if (m_CompileUnit.GetDebugUnitInformation(false) != null)
				{
					m_CompileUnit.DebugUnitInformation.Reset();
					m_CompileUnit.DebugUnitInformation.ReleaseDebugUnitSupplier();
				}
				return true;
			}
			// The factory is loaded for each call and unloaded in the finally block below.
			DlcLocater factoryLocater = ((IIECPLObject) m_CompileUnit.Parent).DlcLocater();
			IUnitCompilerFactory unitCompilerFactory = factoryLocater.LoadDlc<IUnitCompilerFactory>("IECPL.FLD.UnitCompiler");

			IIdentManager identManager = (IIdentManager) ((IIECPLObject) m_CompileUnit.Parent).IdentManager;
			using (identManager.OpenTransaction())
			{
				using (var lStackLanguageSwitchContextHandler = new LStackLanguageSwitchContextHandler(identManager))
				{
					try
					{
						// The handler is initialised before the compiler runs so the conversion
						// takes place inside the language-switch context.
						lStackLanguageSwitchContextHandler.InitForLanguageSwitch();
						bool result = unitCompilerFactory.CreateUnitCompiler(m_CompileUnit).ConvertTo(language);

						return result;
					}
					finally
					{
						// Runs whether the conversion returns normally or throws, so the loaded
						// factory is always unloaded.
						factoryLocater.Unload((IDlc) unitCompilerFactory);
					}
				}
			}
		}
	}
	
}
