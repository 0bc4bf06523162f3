using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.SharedServices;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
	/// <summary>
	/// Detailled result of the ident check.
	/// </summary>
	[DebuggerDisplay("ident: refID={RefId}  state={IdentState}  type={IdentType}")]
	[PublicUse]
	public struct IdentCheckResult
	{
		/// <summary>
		/// The chained this() zero-initializes the struct so the private-set auto properties can be
		/// assigned.
		/// </summary>
		public IdentCheckResult(int refId, Type identType, IdentStates identState, bool internalStateModified, IdentModified internalState, CheckConsequenceResult consequence)
			: this() // suppress "'this' must be fully assigned before control leaves the constructor" for non-auto properties
		{
			this.RefId = refId;
			this.IdentType = identType;
			this.IdentState = identState;
			this.InternalStateModified = internalStateModified;
			this.InternalState = internalState;
			this.Consequence = consequence;
		}

		/// <summary>
		/// Gets the ident with the specified refernece ID.
		/// </summary>
		public int RefId { get; private set; }

		/// <summary>
		/// Gets the type of the ident.
		/// </summary>
		public Type IdentType { get; private set; }

		/// <summary>
		/// Gets the resulting ident state flags. This IdentState shows if an ident is consistent or whether it was modified.
		/// </summary>
		public IdentStates IdentState { get; private set; }

		/// <summary>
		/// If this value equals to <see langword="true" />, then the modification state of the ident was modified.
		/// </summary>
		public bool InternalStateModified { get; private set; }

		/// <summary>
		/// Gets the internal modification state of the ident. This state shows which parameters of an ident has changed.
		/// </summary>
		public IdentModified InternalState { get; private set; }

		/// <summary>
		/// Gets the result of an operation.
		/// </summary>
		public CheckConsequenceResult Consequence { get; private set; }
	}
}
