/*
 * Declares an in-place editor host that adds nothing to TemplateUIEditorHost beyond a public
 * parameterless constructor.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

#nullable enable
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

public class FormattedTextControlEditorHost : TemplateUIEditorHost
{
	public FormattedTextControlEditorHost()
	{
	}
}
