using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
	/// <summary>
	/// Detailled result of the ident check.
	/// </summary>
	[PublicUse]
	public struct OperandUpdateInfo
	{
		/// <summary>
		/// The reason why notification was send.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610368")]
		public SyntaxCheckReason Reason;

		/// <summary>
		/// Gets the ident and all identities as changed identities.
		/// </summary>
		public Notification.IdentChangeTypes IdentChanges { get; private set; }

		/// <summary>
		/// Gets the changed idents and all identities as extended changed identities.
		/// </summary>
		public Notification.ExtendedIdentChangeTypes ExtendedIdentChanges { get; private set; }

		/// <summary>
		/// The old ref ID of an ident.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610368")]
		public int OldRefId;

		/// <summary>
		/// The new ref Id of an ident.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610368")]
		public int NewRefId;

		/// <summary>
		/// Initializes a new instance of the <see cref="OperandUpdateInfo" /> class.
		/// </summary>
		/// <param name="reason">The reason for the notification..</param>
		/// <param name="oldRefId">Old ref Id of an ident.</param>
		/// <param name="newRefId">New ref Id of an ident.</param>
		/// <param name="identChanges">Changed identities.</param>
		/// <param name="extendedIdentChanges">Changed identitelties and idents which depend on the change.</param>
		public OperandUpdateInfo(SyntaxCheckReason reason, int oldRefId, int newRefId, Notification.IdentChangeTypes identChanges = Notification.IdentChangeTypes.None, Notification.ExtendedIdentChangeTypes extendedIdentChanges = Notification.ExtendedIdentChangeTypes.None)
			: this() // suppress "'this' must be fully assigned before control leaves the constructor" for non-auto properties
		{
			// All fields set in one place so a partially initialized notification cannot be
			// produced by this overload.
			this.Reason = reason;
			this.OldRefId = oldRefId;
			this.NewRefId = newRefId;
			this.IdentChanges = identChanges;
			this.ExtendedIdentChanges = extendedIdentChanges;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperandUpdateInfo" /> class.
		/// </summary>
		/// <param name="reason">The reason for the notification..</param>
		/// <param name="oldRefId">Old ref Id of an ident.</param>
		/// <param name="identChanges">Changed identities.</param>
		/// <param name="extendedIdentChanges">Changed identitelties and idents which depend on the change.</param>
		public OperandUpdateInfo(SyntaxCheckReason reason, int oldRefId, Notification.IdentChangeTypes identChanges = Notification.IdentChangeTypes.None, Notification.ExtendedIdentChangeTypes extendedIdentChanges = Notification.ExtendedIdentChangeTypes.None)
			: this() // suppress "'this' must be fully assigned before control leaves the constructor" for non-auto properties
		{
			this.Reason = reason;
			this.OldRefId = oldRefId;
			// -1 marks that no new ref ID applies, as when only the old ident is reported.
			this.NewRefId = -1;
			this.IdentChanges = identChanges;
			this.ExtendedIdentChanges = extendedIdentChanges;
		}
	}
}
