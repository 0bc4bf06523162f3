/*
 * Declares a parameterless UpdateData step whose outcome is returned as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface
{
	internal interface IUpdateDataEOM
	{
		bool UpdateData();
	}
}
