using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.PlusOptimizer
{
	/// <summary>
	/// Optimizing interface defining the Optimize method
	/// </summary>
	public interface IPlusOptimize
	{
		/// <summary>
		/// Optimizes the specified list of statements.
		/// </summary>
		/// <param name="outfile">The file to write optimizer output to.</param>
		/// <param name="statements">the statement list.</param>
		/// <param name="optimizedStatements">statements to use instead - only used if false is returned</param>
		/// <param name="statementFactory">The statement factory.</param>
		/// <param name="identManager">Ident manager to delegate ident usage to.</param>
		void Optimize(string outfile, IList<IBaseStatement> statements, out IBaseStatement[] optimizedStatements, IPlusStatementFactory statementFactory, IIdentManagerExternal identManager);
	}
}
