using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
	/// <summary>
	///     Eom property adapter factory, based on the object type there are multiple adapter that could handle the same object
	/// </summary>
	public interface IEomPropertyAdapterFactory
	{
		/// <summary>
		///     Gets all registered property adapter names
		/// </summary>
		/// <returns> List of the registered component names </returns>
		IList<string> GetAllPropertyAdapterNames();

		/// <summary>
		///     Gets the property adapter by name
		/// </summary>
		/// <param name="name">
		///     The name of the component
		/// </param>
		/// <returns>
		///     The requested component or empty if the component doesn't exist
		/// </returns>
		IPropertyAdapter GetPropertyAdapter(string name);

		/// <summary>
		///     Gets all registered property adapter names for priority
		/// </summary>
		/// <returns> List of the registered component names </returns>
		IList<string> GetAllPropertyAdapterNamesForPriority();
	}
}
