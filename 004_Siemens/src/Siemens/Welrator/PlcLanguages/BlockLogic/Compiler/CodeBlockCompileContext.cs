/*
 * Keeps per-compile state for one code block: the block itself, a reference to its compile units,
 * and services stored per compile unit and keyed by the service's static type. AddService puts a
 * service into a per-unit bag, creating the dictionary and the bag on first use, and GetService
 * reads it back. GetService returns null when either the unit or the type has no entry. Dispose
 * clears the inherited DisposingBag, disposes every per-unit bag and only then runs the base
 * disposal.
 */
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	public class CodeBlockCompileContext : ActionContextOfInterface<CodeBlockCompileContext, ICompileContext>,
		ICompileContext
	{
		/// <summary>
		/// Null until the first AddService call whose T is not IDisposable; each compile unit gets
		/// its own bag keyed by Type.
		/// </summary>
		private PEDictionary<ICompileUnit, DisposingBag<Type>> m_CompileUnitDependentBag;
		private ICompileUnitCollection m_CompileUnitCollectionStrongRef;
		public ICodeBlock CodeBlock { get; }
		public IFeedbackContext FeedbackContext => CodeBlock?.FeedbackContext;

		public CodeBlockCompileContext(ICodeBlock codeBlock = null)
			: base((string) null)
		{
			CodeBlock = codeBlock;
			m_CompileUnitCollectionStrongRef = codeBlock?.CompileUnits;
		}

		protected override void Dispose(bool disposing)
		{
			DisposingBag.Clear();
			if (m_CompileUnitDependentBag != null)
			{
				// Each per-unit bag is disposed before the dictionary is dropped, so a second
				// Dispose call skips this block.
				foreach (var value in m_CompileUnitDependentBag.Values)
				{
					value.Dispose();
				}

				m_CompileUnitDependentBag = null;
			}

			base.Dispose(disposing);
		}

		public virtual void LogNumberBlockingIdent(IIdent ident)
		{
		}

		public virtual void LogNameBlockingIdent(IIdent ident, uint offset)
		{
		}

		public virtual void StoreResults()
		{
		}

		public void AddService<T>(ICompileUnit compileUnit, T service)
			where T : class
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException($"{nameof(compileUnit)}");
			}

			// When T is exactly IDisposable, the service goes to the unit-independent AddService
			// overload, so compileUnit is checked for null but not used as a key.
			if (typeof(T) == typeof(IDisposable))
			{
				AddService((IDisposable) service);
				return;
			}

			if (m_CompileUnitDependentBag == null)
			{
				m_CompileUnitDependentBag = new PEDictionary<ICompileUnit, DisposingBag<Type>>();
			}

			if (!m_CompileUnitDependentBag.TryGetValue(compileUnit, out DisposingBag<Type> subBag))
			{
				subBag = new DisposingBag<Type>();
				m_CompileUnitDependentBag.Add(compileUnit, subBag);
			}

			// The key is typeof(T), not service.GetType(), so GetService must be called with the
			// same T that was used when adding.
			subBag[typeof(T)] = service;
		}

		public T GetService<T>(ICompileUnit compileUnit)
			where T : class
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException($"{nameof(compileUnit)}");
			}

			DisposingBag<Type> subBag = null;
			object service = null;
			// The null-conditional calls leave subBag and service null when there is no
			// dictionary, no bag for the unit or no entry for T, so the result is null instead of
			// an exception.
			m_CompileUnitDependentBag?.TryGetValue(compileUnit, out subBag);
			subBag?.TryGetValue(typeof(T), out service);
			return (T) service;
		}
	}
}
