/*
 * Read-only library block attributes: the IDB flag, the original part name and the version GUID.
 */
using System;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces
{
	internal interface ILibBlockAttributeCollection
	{
		bool IsBlockIdb { get; }
		string OriginalPartName { get; }
		Guid VersionGuid { get; }
	}
}
