using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
	/// <exclude/>
	[PublicUse]
	public interface IDebugRequestOptimizer
	{
		/// <summary>
		/// Decides based on operation, statement number and the current operands which
		/// debug requests are necessary.
		/// </summary>
		/// <param name="operation">License relevant operation</param>
		/// <param name="references">Instruction operands (IREFs)</param>
		/// <returns>Appropriate debug flags for the current operands</returns>
		Dictionary<int, List<System.Tuple<IReference, DebugRequestFlags>>>
		  OptimizeDebugRequest(PlusOperator operation, IList<IReference> references);

		/// <summary>
		/// Clears the internal statement registry
		/// </summary>
		void Restart();
	}
}
