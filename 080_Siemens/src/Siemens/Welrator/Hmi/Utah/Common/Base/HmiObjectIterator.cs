using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Walks an object's children: which child types it visits, and the sort order each child type
	/// is loaded in (keyed by the child type).
	/// </summary>
	public class HmiObjectIterator
	{
		private readonly Hashtable childSorter = new Hashtable();
		private readonly ArrayList childTypes = new ArrayList();

		public HmiObjectIterator(IHmiObject hmiObject)
		{
			this.HmiObject = hmiObject;
		}

		public IHmiObject HmiObject { get; }

		/// <summary>The sort order (e.g. "ListIndex ASC") per child type.</summary>
		public IDictionary ChildSorter
		{
			get { return this.childSorter; }
		}

		public IList ChildTypes
		{
			get { return this.childTypes; }
		}
	}
}
