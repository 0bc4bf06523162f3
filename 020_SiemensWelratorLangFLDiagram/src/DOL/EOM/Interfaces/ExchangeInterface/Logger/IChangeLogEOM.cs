/*
 * Exposes the old-to-new UId mappings recorded for an exchange.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger
{
	internal interface IChangeLogEOM
	{
		IEnumerable<IMappedUIdEOM> MappedUIds { get; }
	}
}
