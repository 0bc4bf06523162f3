using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection of a manager's objects chosen by a member selector; a dynamic collection
	/// follows the objects as they are created, changed and deleted.
	/// </summary>
	public interface IHmiObjectCollection : IEnumerable, IDisposable
	{
		int Count { get; }
		IHmiObject this[int index] { get; }
		IHmiObjects Manager { get; }
		Type HmiType { get; }
		IHmiObjectMemberSelector MemberSelector { get; }
		bool Dynamic { get; }
		bool LoadContainedChildren { get; set; }
		int PageSize { get; set; }
		int Add(IHmiObject hmiObject);
		void Insert(int index, IHmiObject hmiObject);
		void Remove(IHmiObject hmiObject);
		int IndexOf(Guid id);
		void DisposeIfNoListener();
	}
}
