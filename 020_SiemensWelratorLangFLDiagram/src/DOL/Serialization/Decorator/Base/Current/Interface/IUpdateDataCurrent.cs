/*
 * Declares one parameterless UpdateData step that returns its outcome as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface
{
	internal interface IUpdateDataCurrent
	{
		bool UpdateData();
	}
}
