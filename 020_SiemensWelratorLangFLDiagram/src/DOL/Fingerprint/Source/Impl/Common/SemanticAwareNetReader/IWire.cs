/*
 * Wire in the reader's model, reduced to the pins it joins.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
	interface IWire
	{
		IEnumerable<IPin> Pins { get; }
	}
}
