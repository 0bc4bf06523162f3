/*
 * Declares one Purge step without parameters, reporting its outcome as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface
{
	internal interface IPurgeDataV14
	{
		bool Purge();
	}
}
