using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// Represents collection of programming language extension plugin data bags.
	/// </summary>
	/// <typeparam name="T">Type of data bags collection. Eg. <see cref="IExtensionDataBag"/>.</typeparam>
	[PublicUse]
	public interface IDataBags<T> :
		IServiceProvider
		where T : IExtensionDataBag
	{
		/// <summary>
		/// Returns all plugin data bags.
		/// </summary>
		System.Collections.Generic.IEnumerable<T> DataBags
		{
			// Each bag here satisfies IExtensionDataBag, because T is constrained to it.
			get;
		}

		/// <summary>
		/// Creates a data bag from plugin parameters.
		/// </summary>
		/// 
		/// <param name="clientID">ID of the plugin.</param>
		/// <param name="clientName">Name of the plugin.</param>
		/// <param name="clientPackage">Package containing the plugin (if applicable).</param>
		/// <param name="behavior">Data handling behaviour of the data bag.</param>
		/// 
		/// <returns>The created data bag.</returns>
		///
		T CreateDataBag(Guid clientID, string clientName, string clientPackage, DataBagBehavior behavior);

		/// <summary>
		/// Deletes the given data bag.
		/// </summary>
		///
		/// <param name="dataBagToDelete">The data bag to delete.</param>
		void DeleteDataBag(IExtensionDataBag dataBagToDelete);

		/// <summary>
		/// Indicator that the set of data bags has been modified.
		/// </summary>
		event EventHandler<DataBagHostCollectionModifiedEventArgs> DataBagsCollectionModified;
	};
}
