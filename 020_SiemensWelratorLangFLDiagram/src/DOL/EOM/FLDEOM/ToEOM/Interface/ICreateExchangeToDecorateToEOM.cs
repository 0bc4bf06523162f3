/*
 * One-call contract whose Create reports success or failure as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface
{
	internal interface ICreateExchangeToDecorateToEOM
	{
		bool Create();
	}
}
