/*
 * Declares an element whose integer UId is nullable and so may be absent.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface
{
	internal interface IIntegerUIdElementCurrent
	{
		int? UId { get; }
	}
}
