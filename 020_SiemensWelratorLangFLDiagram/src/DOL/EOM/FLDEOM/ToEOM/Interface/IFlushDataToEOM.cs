/*
 * One-call contract whose FlushData reports success or failure as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface
{
	internal interface IFlushDataToEOM
	{
		bool FlushData();
	}
}
