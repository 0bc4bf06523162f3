using System;

using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// This class allows to access analysis services that were created
	/// for an ICompileContext
	/// </summary>
	internal class BlockAnalysisCompileContextService : IBlockAnalysisCompileContextService
	{
		/// <summary>
		/// Constructs a new instance of BlockAnalysisCompileContextService
		/// </summary>
		/// <exception cref="ArgumentNullException">Any parameter is null</exception>
		/// <param name="controlFlowGraphFactory">An already initialized ControlFlowGraphFactory.</param>
		/// <param name="statementProvider">An already initialized IStatementProvider.</param>
		public BlockAnalysisCompileContextService(ControlFlowGraphFactory controlFlowGraphFactory, IStatementProvider statementProvider)
		{
			// These checks guarantee that neither getter ever returns null.
			if (controlFlowGraphFactory == null)
				throw new ArgumentNullException("controlFlowGraphFactory");
			if (statementProvider == null)
				throw new ArgumentNullException("statementProvider");

			// Both fields are readonly and set only here, so each getter returns the same instance
			// for the service's whole lifetime, and callers can keep and share it.
			m_ControlFlowGraphFactory = controlFlowGraphFactory;
			m_StatementProvider = statementProvider;
		}

		/// <see cref="Siemens.Simatic.PlcLanguages.BlockServices.ControlFlowGraph.IControlFlowGraphFactory" />
		public IControlFlowGraphFactory GetControlFlowGraphFactory()
		{
			return m_ControlFlowGraphFactory;
		}

		/// <see cref="Siemens.Simatic.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider.IStatementProvider" />
		public IStatementProvider GetStatementProvider()
		{
			// When created by BlockAnalysisCompileContextExtender, this is the same provider the
			// factory was built with, so both see the same cached statements.
			return m_StatementProvider;
		}

		/// <summary>
		/// The ControlFlowGraphFactory that should be used. This is the instance that is cached in the BlockAnalysisCompileContextService
		/// </summary>
		private readonly IControlFlowGraphFactory m_ControlFlowGraphFactory;

		/// <summary>
		/// The IStatementProvider that should be used. This is the instance that is cached in the BlockAnalysisCompileContextService
		/// </summary>
		private readonly IStatementProvider m_StatementProvider;
	}
}
