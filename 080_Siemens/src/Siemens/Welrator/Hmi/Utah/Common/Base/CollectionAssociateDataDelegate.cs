using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Gives the objects of a page of a collection to a callback that adds the data to load with them (e.g. their parents).</summary>
	public delegate IList CollectionAssociateDataDelegate(IList objects);
}
