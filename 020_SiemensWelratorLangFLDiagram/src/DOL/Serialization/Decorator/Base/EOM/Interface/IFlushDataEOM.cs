/*
 * Declares a parameterless FlushData step whose outcome is returned as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface
{
	internal interface IFlushDataEOM
	{
		bool FlushData();
	}
}
