using System;

using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// This class allows to extend an ICompileContext by a BlockAnalysisCompileContextService.
	/// This is only intended for AWL+/LAD+/FUP+ compilation!
	/// </summary>
	internal static class BlockAnalysisCompileContextExtender
	{
		/// <summary>
		/// Creates a BlockAnalysisCompileContextService and adds it to the compileContext.
		/// </summary>
		/// <param name="codeBlock">The codeblock that will be used for building the control flow graph in the BlockAnalysisCompileContextService.</param>
		/// <param name="compileContext">The compile context to which we want to add this service.</param>
		public static void AddBlockAnalysisToCompileContext(this ICodeBlock codeBlock, ICompileContext compileContext)
		{
			// Arguments are checked before the early return below, so null input throws even when
			// the service already exists.
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			if (compileContext == null)
			{
				throw new ArgumentNullException("compileContext");
			}

			// The service is only needed once per compile context. If it is present, we don't add a new one.
			if (compileContext.GetService<IBlockAnalysisCompileContextService>() != null)
				return;

			// Create statement provider with caching
			DefaultStatementProvider statementProvider = new DefaultStatementProvider(
					new CachingAwlStatementProviderDecorator(new ReuseCompilerAwlStatementProvider()),
					new CachingFldStatementProviderDecorator(new OnDemandFldStatementProvider()),
					new OnDemandBrivobexStatementProvider());

			// Create control flow factory that we want to use
			ControlFlowGraphFactory controlFlowGraphFactory = new ControlFlowGraphFactory(codeBlock, codeBlock.Language, statementProvider);
			// The factory and the service share one statement provider, so graph building and
			// later statement lookups use the same caches. A later call with another code block
			// keeps this service and the block it was built for.
			compileContext.AddService<IBlockAnalysisCompileContextService>(new BlockAnalysisCompileContextService(controlFlowGraphFactory, statementProvider));
		}
	}
}
