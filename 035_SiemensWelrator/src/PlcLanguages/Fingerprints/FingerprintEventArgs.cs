using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Describes the details of a fingerprint reset event.
	/// </summary>
	[PublicUse]
	public sealed class FingerprintEventArgs
		:
			EventArgs
	{
		FingerprintId m_Id;
		bool m_IsInsideTransaction;

		/// <summary>
		/// Gets the fingerprint ID.
		/// </summary>
		/// <value>The identifier.</value>
		public FingerprintId Id
		{
			get { return m_Id; }
		}

		/// <summary>
		/// Gets a value indicating whether to reset fingerprint state is inside transaction.
		/// </summary>
		/// <value><c>true</c> if state is inside transaction; otherwise, <c>false</c>.</value>
		public bool IsInsideTransaction
		{
			get { return m_IsInsideTransaction; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FingerprintEventArgs"/> class.
		/// </summary>
		/// <param name="id">The fingerprint ID.</param>
		/// <param name="isInsideTransaction">Flag indicating whether to reset the fingerprint is inside transaction or not.
		/// </param>
		public FingerprintEventArgs(FingerprintId id, bool isInsideTransaction)
		{
			// Both values are assigned only here and are exposed through getters only.
			m_Id = id;
			m_IsInsideTransaction = isInsideTransaction;
		}
	}
}
