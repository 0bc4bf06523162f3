/*
 * Each feature reports an integer priority and turns one document service into another.
 */
using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	public interface IFeature : IEquatable<IFeature>
	{
		int Priority { get; }

		ISplDocumentService Apply(ISplDocumentService service);
	}
}
