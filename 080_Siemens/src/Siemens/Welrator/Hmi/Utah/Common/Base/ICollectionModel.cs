using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The ordered children of an object (e.g. the elements of an array tag) as a list.
	/// </summary>
	public interface ICollectionModel : IList
	{
		/// <summary>Loads the rows again.</summary>
		void Refresh();
	}
}
