/*
 * Both hooks return new empty lists. As a result, GetGlobals always yields no globals and the
 * side-access set stays empty, even for FOB callers.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
	internal class GlobalDataCallCollectorV14 : GlobalDataCallCollectorBase
	{
		public GlobalDataCallCollectorV14(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder)
			: base(compileSignatureDataFactory, compileSignatureValueBuilder)
		{
		}

		protected override IEnumerable<IEvtalinbleValue> GetFobRelevantSideAccessGlobalOfItsContext()
		{
			return new List<IEvtalinbleValue>();
		}

		protected override List<IEvtalinbleValue> GetRelevantUserGlobals()
		{
			return new List<IEvtalinbleValue>();
		}
	}
}
