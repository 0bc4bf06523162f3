/*
 * Exposes the integer UIds already in use as one enumerable sequence, with no other members.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl
{
	internal interface IUIdProvider
	{
		IEnumerable<int> UsedUIds { get; }
	}
}
