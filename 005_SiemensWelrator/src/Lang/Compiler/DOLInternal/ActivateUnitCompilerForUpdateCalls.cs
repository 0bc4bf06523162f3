/*
 * Runs a pre action before all calls are updated and the matching post action on Dispose, for each
 * compile unit of a code block whose unit compiler implements the pre interface. It is meant to
 * wrap a call update in a using block, and Dispose clears its list so a repeat call does nothing.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
	internal sealed class ActivateUnitCompilerForUpdateCalls : IDisposable
	{
		private readonly ICompileUnitCollection m_CompileUnits;
		private readonly List<IUnitCompilerPostUpdateAllCallsAction> m_ActivatedUnitCompilers;

		public ActivateUnitCompilerForUpdateCalls(ICodeBlock codeBlock)
		{
			this.m_ActivatedUnitCompilers = new List<IUnitCompilerPostUpdateAllCallsAction>();
			// With a null block no action runs and Dispose does nothing.
			if (codeBlock == null)
			{
				return;
			}

			this.m_CompileUnits = codeBlock.CompileUnits;
			foreach (ICompileUnit compileUnit in this.m_CompileUnits)
			{
				var unitCompiler = compileUnit.GetLanguageService<IUnitCompiler>() as IUnitCompilerPreUpdateAllCallsAction;
				if (unitCompiler != null)
				{
					unitCompiler.Perform();
					// A unit compiler without the post interface is stored as null and skipped in
					// Dispose, so its pre action has no counterpart.
					this.m_ActivatedUnitCompilers.Add(unitCompiler as IUnitCompilerPostUpdateAllCallsAction);
				}
			}
		}

		/// <summary>
		/// Deactivates the compilerServices of the Compile units which got enabled.
		/// </summary>
		public void Dispose()
		{
			foreach (IUnitCompilerPostUpdateAllCallsAction unitCompiler in this.m_ActivatedUnitCompilers)
			{
				if (unitCompiler != null)
				{
					unitCompiler.Perform();
				}
			}

			this.m_ActivatedUnitCompilers.Clear();
		}
	}
}
