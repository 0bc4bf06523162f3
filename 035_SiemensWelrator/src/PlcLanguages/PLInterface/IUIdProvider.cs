using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
	/// <summary>
	/// Allows to obtain a unique ID
	/// </summary>
	[PublicUse]
	public interface IUIdProvider
	{
		/// <summary>
		/// Obtain a new Id.
		/// </summary>
		/// <returns>The next id.</returns>
		int GetUId();
	}
}
