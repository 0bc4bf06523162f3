/*
 * Declares an element carrying a nullable integer UId that may be absent.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface
{
	internal interface IIntegerUIdElementEOM
	{
		int? UId { get; }
	}
}
