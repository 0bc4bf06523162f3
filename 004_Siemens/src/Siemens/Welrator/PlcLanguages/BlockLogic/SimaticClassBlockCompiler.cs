/*
 * Serves as a block compiler for class blocks that records state but performs no compilation work.
 * IIECPLBlockCompiler.Attach stores the block as an IClassBlock, IDlc.Attach stores the working
 * context, and UpdateDependencies stores its flag. Every compile-phase and check method simply
 * reports success.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Runtime;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public class SimaticClassBlockCompiler : IDlc, IIECPLBlockCompiler
	{
		#region IIECFLBlockCompiler Members
		public IClassBlock ClassBlock
		{
			get { return m_ClassBlock; }
			set { m_ClassBlock = value; }
		}

		protected IIdentManager IdentManager
		{
			get
			{
				// Yields null when no class block is attached, when the block is not an
				// IIECPLObject, or when its IdentManager is not an IIdentManager.
				return (m_ClassBlock as IIECPLObject)?.IdentManager as IIdentManager;
			}
		}
		protected IBLBlockInterface BlockInterface
		{
			get
			{
				// Unlike IdentManager, this dereferences m_ClassBlock directly, so Attach must
				// have set a class block first.
				return m_ClassBlock.BlockInterface;
			}
		}
		#endregion
		protected IWorkingContext WorkingContext { get; set; }
		protected bool UpdateDependencies { get { return m_UpdateDependencies; } set { m_UpdateDependencies = value; } }

		#region IIECFLBlockCompiler private Members
		IClassBlock m_ClassBlock;
		bool m_UpdateDependencies;
		#endregion

		#region IDlc Members

		bool IDlc.Attach(IWorkingContext workingContext)
		{
			WorkingContext = workingContext;
			return true;
		}

		IWorkingContext IDlc.WorkingContext { get { return WorkingContext; } }

		PreDetachResults IDlc.CanUnload { get { return PreDetachResults.None; } }

		string IDlc.ClassName
		{
			get { return GetType().FullName; }
		}

		IDlc IDlc.Clone(IWorkingContext workingContext)
		{
			// Returns null instead of a copy, so callers get no clone for the new working context.
			return null;
		}

		void IDlc.Detach()
		{
		}

		void IDlc.PostAttach()
		{
		}

		void IDlc.PreDetach()
		{
		}

		#endregion

		#region IIECFLBlockCompiler Members

		bool IIECPLBlockCompiler.Attach(IBlock block)
		{
			// A block that is not an IClassBlock leaves m_ClassBlock null and hits the exception
			// below, even when block itself is non-null.
			m_ClassBlock = block as IClassBlock;

			if (m_ClassBlock == null)
				throw new ArgumentNullException("block");

			return true;
		}

		void IIECPLBlockCompiler.Detach()
		{

		}

		bool IIECPLBlockCompiler.UpdateDependencies(bool updateCalls)
		{
			// Only records the flag; no dependency update happens here, and the result is always
			// true.
			m_UpdateDependencies = updateCalls;
			return true;
		}

		bool IIECPLBlockCompiler.PreCompile()
		{
			return true;
		}

		bool IIECPLBlockCompiler.Compile()
		{
			return true;
		}

		bool IIECPLBlockCompiler.PostCompile()
		{
			return true;
		}

		bool IIECPLBlockCompiler.CheckTarget(IBlock block)
		{
			return true;
		}

		bool IIECPLBlockCompiler.UpdateCompilerSettings(IBlock block)
		{
			return true;
		}

		#endregion
	}
}
