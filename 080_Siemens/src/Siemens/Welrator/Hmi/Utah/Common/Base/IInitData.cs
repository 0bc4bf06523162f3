using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An edited object that proposes the initial property values of an object created from one
	/// of its properties (e.g. a new tag made from a tag field).
	/// </summary>
	public interface IInitData
	{
		/// <summary>
		/// The proposed values by property name; empty or null when there are none.
		/// </summary>
		IDictionary InitData(Type typeToCreate, string propertyName, string filter);
	}
}
