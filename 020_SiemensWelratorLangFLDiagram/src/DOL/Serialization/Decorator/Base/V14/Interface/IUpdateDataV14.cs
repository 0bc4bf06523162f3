/*
 * Declares one UpdateData step without parameters, reporting its outcome as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface
{
	internal interface IUpdateDataV14
	{
		bool UpdateData();
	}
}
