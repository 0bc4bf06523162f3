using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Loads the objects of a collection from its manager, a page at a time.
	/// </summary>
	public interface IHmiObjectCollectionAdapter
	{
		IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, ContainerLoadOptions loadOptions, bool storeToResultsCache);
	}
}
