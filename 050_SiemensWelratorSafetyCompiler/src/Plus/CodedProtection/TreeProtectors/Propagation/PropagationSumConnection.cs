/*
 * Mutable data carrier between a propagation inserter and the sum connecters: the creator fills
 * the properties after construction, and the connecter reads them in Connect. Only the extra-call
 * collection is initialised by the constructor, so every other property stays null, 0 or false
 * until set.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using Interface.Trees.Coded;

	using Siemens.Welrator.Safety.Interface.CompileInterface;
	using Siemens.Welrator.Safety.Interface.Trees.Coded;

	using System.Collections.Generic;
	using System.Linq;

	internal class PropagationSumConnection
	{
		public IMacroInstruction Macro { get; set; }
		public IGenericInstruction Call { get; set; }
		public IGenericInstruction NextCall { get; set; }
		/// <summary>
		/// Derived rather than stored, so it always follows the current NextCall.
		/// </summary>
		public bool HasNextCall { get { return NextCall != null; } }
		/// <summary>
		/// Used only as the number for the next call's B signature mapping.
		/// </summary>
		public int CallNumberNext { get; set; }
		public IBSignatureValue ExpectationSignature { get; set; }
		/// <summary>
		/// Becomes the macro's local propagation parameter, bound to this call's callee.
		/// </summary>
		public ICompileInterfaceMember LocalPropagationVariable { get; set; }
		/// <summary>
		/// When true, the sum connecter ignores NextCall entirely and wires the call to itself with
		/// zeroed Bi values.
		/// </summary>
		public bool IgnoreCall { get; set; }

		/// <summary>
		/// Created empty in the constructor and never null, so HasAdditionalEvtalinblesForNextCall
		/// can call Any() without a check.
		/// </summary>
		public ICollection<IGenericInstruction> AdditionalCallsForNextCall { get; }
		public bool HasAdditionalEvtalinblesForNextCall => AdditionalCallsForNextCall.Any();

		public PropagationSumConnection()
		{
			AdditionalCallsForNextCall = new List<IGenericInstruction>();
		}
	}
}
