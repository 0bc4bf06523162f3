/*
 * Implements the debug request optimizer without optimizing anything. No state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	internal class DebugRequestOptimizer : IDebugRequestOptimizer
	{

		#region IDebugRequestOptimizer Members

		Dictionary<int, List<Tuple<IReference, DebugRequestFlags>>> IDebugRequestOptimizer.OptimizeDebugRequest(PlusOperator
		operation,
		IList<IReference> references)
		{
			// A new, empty dictionary is returned on every call, whatever the operation and
			// references are. Callers therefore receive no debug requests.
			return new Dictionary<int, List<Tuple<IReference, DebugRequestFlags>>>();
		}

		void IDebugRequestOptimizer.Restart()
		{

		}
		#endregion
	}
}
