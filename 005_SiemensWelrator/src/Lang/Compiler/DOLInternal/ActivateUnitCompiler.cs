/*
 * Runs a pre-compile action on a code block's compile units when constructed and the matching
 * post-compile action on Dispose, so it is meant to wrap compilation in a using block. Only unit
 * compilers that implement the pre-compile interface take part. Dispose clears its list, so a
 * second call does nothing.
 */
namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
	using System;
	using System.Collections.Generic;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.PlcLanguages.Utilities;

	internal sealed class ActivateUnitCompiler : IDisposable
	{
		private readonly ICompileUnitCollection m_CompileUnits;
		private readonly List<IUnitCompilerPostCompileAction> m_ActivatedUnitCompilers;

		public ActivateUnitCompiler(ICodeBlock codeBlock)
		{
			this.m_ActivatedUnitCompilers = new List<IUnitCompilerPostCompileAction>();
			// A null block leaves the list empty, so Dispose then does nothing.
			if (codeBlock == null)
			{
				return;
			}

			this.m_CompileUnits = codeBlock.CompileUnits;
			foreach (ICompileUnit compileUnit in this.m_CompileUnits)
			{
				var unitCompiler = compileUnit.GetLanguageService<IUnitCompiler>() as IUnitCompilerPreCompileAction;
				if (unitCompiler != null)
				{
					unitCompiler.Perform();
					// The same object is cast to the post interface; if it lacks that interface,
					// null is stored and Dispose skips it, so a pre action can run without a post
					// action.
					this.m_ActivatedUnitCompilers.Add(unitCompiler as IUnitCompilerPostCompileAction);
				}
			}
		}

		/// <summary>
		/// Deactivates the compilerServices of the Compile units which got enabled.
		/// </summary>
		public void Dispose()
		{
			foreach (IUnitCompilerPostCompileAction unitCompiler in this.m_ActivatedUnitCompilers)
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
