using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A list of object handles held by a property, e.g. the axes or curves of a view.
	/// </summary>
	public interface IHmiObjectHandleList : IList
	{
	}
}
