using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The ids of objects, in the order they were loaded.</summary>
	public class IdList : List<Guid>
	{
		public IdList()
		{
		}

		public IdList(IEnumerable<Guid> ids)
			: base(ids)
		{
		}
	}
}
