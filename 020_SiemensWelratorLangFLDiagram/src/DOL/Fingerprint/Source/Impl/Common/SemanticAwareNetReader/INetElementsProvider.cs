/*
 * Supplies the reader's input as three sequences: elements, operands and the wires that link pins.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
	interface INetElementsProvider
	{
		IEnumerable<INetElement> Elements { get; }
		IEnumerable<INetElement> Operands { get; }
		IEnumerable<IWire> Wires { get; }
	}
}
