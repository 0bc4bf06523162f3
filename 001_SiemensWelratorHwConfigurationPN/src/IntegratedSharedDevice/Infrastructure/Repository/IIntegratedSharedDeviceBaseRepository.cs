using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
	/// <summary>
	///     Base repository for integrated shared device
	/// </summary>
	internal interface IIntegratedSharedDeviceBaseRepository
	{
		/// <summary>
		///     Gets the T domain object based on the passed id
		/// </summary>
		/// <param name="id">
		///     The id for which the object should be retrieved.
		/// </param>
		T GetObjectById<T>(string id) where T : class;

		/// <summary>
		///     Update the domain object
		/// </summary>
		/// <param name="domainObject">
		///     The domain object to be updated
		/// </param>
		/// <returns>
		///     True if the updated was successful, else False
		/// </returns>
		bool Update(IBaseDomainObject domainObject);
	}
}
