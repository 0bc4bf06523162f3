using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// A list of object ids that can be kept sorted and searched.
	/// </summary>
	public interface IGuidList : IList
	{
		int BinarySearch(object value);
	}
}
