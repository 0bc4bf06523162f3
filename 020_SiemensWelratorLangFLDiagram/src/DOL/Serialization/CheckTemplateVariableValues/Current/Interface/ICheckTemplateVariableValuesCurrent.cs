/*
 * Declares one parameterless check over template variable values, returning a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Interface
{
	internal interface ICheckTemplateVariableValuesCurrent
	{
		bool CheckTemplateVariableValue();
	}
}
