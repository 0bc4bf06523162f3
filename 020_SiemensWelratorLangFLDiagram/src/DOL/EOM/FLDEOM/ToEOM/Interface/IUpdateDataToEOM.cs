/*
 * One-call contract whose UpdateData reports success or failure as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface
{
	internal interface IUpdateDataToEOM
	{
		bool UpdateData();
	}
}
