/*
 * HTML tag container with its tag name, a dictionary mapping attribute names to values, and a
 * MayFollowWithBlank flag.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal interface IHtmlTag : IHtmlContainer
    {
	    string TagType { get; }
	    IDictionary<string, string> Attributes { get; }
        bool MayFollowWithBlank { get; }
	}
}
