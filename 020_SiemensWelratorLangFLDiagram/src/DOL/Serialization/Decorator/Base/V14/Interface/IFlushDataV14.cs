/*
 * Declares one FlushData step without parameters, reporting its outcome as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface
{
	internal interface IFlushDataV14
	{
		bool FlushData();
	}
}
