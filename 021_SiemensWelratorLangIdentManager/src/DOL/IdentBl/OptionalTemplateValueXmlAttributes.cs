/*
 * Carries template values together with a private compiler selector; both properties are settable
 * and start unset.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	internal class OptionalTemplateValueXmlAttributes
	{
		internal IList<TemplateValue> TemplateValues { get; set; }

		internal string PrivateCompilerSelector { get; set; }
	}
}
