/*
 * Composite HTML node that is both an element and an enumerable of its child elements, with Add
 * and Count.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
	internal interface IHtmlContainer : IHtmlElement, IEnumerable<IHtmlElement>
	{
		void Add(IHtmlElement item);

		int Count { get; }
	}
}
