/*
 * An immutable pair holding a part's status value and the RLO after it. Only the constructor sets
 * them.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal struct PartStatusAndRlo
	{
		public IDebugOperand PartStatusValue { get; private set; }

		public IDebugOperand RloAfterPart { get; private set; }

		public PartStatusAndRlo(IDebugOperand partStatusValue, IDebugOperand rloAfterPart)
		{
			PartStatusValue = partStatusValue;
			RloAfterPart = rloAfterPart;
		}
	}
}
