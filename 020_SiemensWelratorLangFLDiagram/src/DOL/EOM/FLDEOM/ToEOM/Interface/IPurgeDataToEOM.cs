/*
 * One-call contract whose Purge reports success or failure as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface
{
	internal interface IPurgeDataToEOM
	{
		bool Purge();
	}
}
