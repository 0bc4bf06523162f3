/*
 * Declares one parameterless check over template variable names, returning a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Interface
{
	internal interface ICheckTemplateVariableNamesCurrent
	{
		bool CheckTemplateVariableNames();
	}
}
