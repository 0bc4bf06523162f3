/*
 * Exposes the access objects, as IAccessObjectWrapper items, that belong to an ident.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface IAccessObjectsInfo
	{
		IEnumerable<IAccessObjectWrapper> AccessObjects { get; }
	}
}
