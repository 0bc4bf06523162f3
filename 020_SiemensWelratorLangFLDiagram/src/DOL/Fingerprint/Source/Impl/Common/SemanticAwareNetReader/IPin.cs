/*
 * Pin on a wire, carrying a string id and a name.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
	interface IPin
	{
		String Id { get; }
		String Name { get; }
	}
}
