/*
 * Part selector that refuses the negation kind outright; for any other non-negative kind it
 * returns the first part of the vector, or null when there are none.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class PartSelectorPartButNoNegatedPart : IPartSelectorStrategy
	{
		#region IPartSelectorStrategy Members

		public IFLDPart GetPart(FldPartsVectorType type, FldPartsVector fldParts)
		{
			// Checked first, so a negation request yields null even when parts exist.
			if (type == FldPartsVectorType.NegationPartWire)
				return null;

			if (type >= 0 && fldParts != null && fldParts.PartList != null && fldParts.PartList.Count >= 1)
				return fldParts.PartList[0];
			return null;
		}

		#endregion
	}
}
