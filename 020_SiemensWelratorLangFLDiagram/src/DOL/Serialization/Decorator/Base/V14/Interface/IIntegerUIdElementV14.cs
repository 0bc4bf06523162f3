/*
 * Declares an element with a nullable integer UId, which may be absent.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface
{
	internal interface IIntegerUIdElementV14
	{
		int? UId { get; }
	}
}
