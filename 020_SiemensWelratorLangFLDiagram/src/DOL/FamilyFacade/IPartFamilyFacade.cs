/*
 * Read view of a part family: its pins keyed by connection id, its family type and its template
 * parameter info.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.FamilyFacade
{
	internal interface IPartFamilyFacade
	{
		IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> GetPins();
		FamilyType FamilyType { get; }
		IFamilyTemplateInfo[] TemplateParameterInfo { get; }
	}
}
