/*
 * Net element seen by the semantic-aware reader, known only by its string id.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
	interface INetElement
	{
		String Id { get; }
	}
}
