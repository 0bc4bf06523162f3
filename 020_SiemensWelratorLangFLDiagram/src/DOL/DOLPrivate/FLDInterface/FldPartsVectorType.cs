/*
 * Kinds of part vector, with None as the zero default.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
	internal enum FldPartsVectorType { None, PartWire, NegationPartWire, ReferenceWire }
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
