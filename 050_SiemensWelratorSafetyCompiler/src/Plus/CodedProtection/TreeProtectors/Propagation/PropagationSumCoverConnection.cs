/*
 * Adds to a sum connection the global expectation signature and the inner last call that
 * GlobalPropagationSumCoverConnecter wires to input 3 and Bi3.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using Interface.Trees.Coded;
	using Siemens.Welrator.Safety.Interface.Trees.Coded;

	internal class PropagationSumCoverConnection : PropagationSumConnection
	{
		public IBSignatureValue GlobalExpectationSignature { get; set; }
		/// <summary>
		/// Must be set before connecting, since the cover connecter dereferences it without a
		/// check.
		/// </summary>
		public IGenericInstruction LastCallInCall { get; set; }
	}
}
