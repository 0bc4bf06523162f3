using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection of a manager's objects chosen by a member selector; a dynamic collection
	/// follows the objects as they are created, changed and deleted. It is read as a list of its objects too.
	/// </summary>
	public interface IHmiObjectCollection : IList, IDisposable
	{
		new int Count { get; }
		new IHmiObject this[int index] { get; }
		/// <summary>The object of the id in the collection; null where it is not in it.</summary>
		IHmiObject this[Guid id] { get; }
		IHmiObjects Manager { get; }
		Type HmiType { get; }
		IHmiObjectMemberSelector MemberSelector { get; set; }
		bool Dynamic { get; }
		bool LoadContainedChildren { get; set; }
		int PageSize { get; set; }
		int Add(IHmiObject hmiObject);
		void Insert(int index, IHmiObject hmiObject);
		/// <summary>Puts the objects of the other collection, in their order, at the index.</summary>
		void Insert(int index, IHmiObjectCollection hmiObjects);
		void Remove(IHmiObject hmiObject);
		int IndexOf(Guid id);
		void DisposeIfNoListener();
		/// <summary>The adapter the collection's objects are loaded through; null where the collection loads them itself.</summary>
		HmiObjectCollectionAdapter Adapter { get; }
	}
}
