/*
 * Has two states, Missing (0) and ToMuch (1), so the default value is Missing.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.AllTemplateValuesDefined
{
	internal enum TemplateValueState { Missing, ToMuch}
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.AllTemplateValuesDefined
