using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI.AccessControl.UMAC
{
	/// <summary>
	/// The user management and access interface.
	/// </summary>
	public interface ISafetyUmacUI : ISafetyUmacEventing, ISafetyUmac, ISafetyUmacPLC
	{
		/// <summary>
		/// Gets a value indicating whether this instance is u mac read only active.
		/// </summary>
		/// <value><c>true</c> if this instance is u mac read only active; otherwise, <c>false</c>.</value>
		bool IsUmacReadOnlyActive { get; }

		/// <summary>
		/// Determines whether this instance is useable in current working context.
		/// </summary>
		/// <returns><c>true</c> if this instance is useable in current working context; otherwise, <c>false</c>.</returns>
		bool IsUseableInCurrentWorkingContext();
	}
}
