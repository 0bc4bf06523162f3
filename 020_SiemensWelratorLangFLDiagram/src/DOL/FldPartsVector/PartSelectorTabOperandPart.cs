/*
 * Part selector that answers only the NegationPartWire kind, returning the first part whose gate
 * is a Not gate. Every other kind, a negative kind or a null vector yields null, even when parts
 * are present.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class PartSelectorTabOperandPart : IPartSelectorStrategy
	{
		#region IPartSelectorStrategy Members

		public IFLDPart GetPart(FldPartsVectorType type, FldPartsVector fldParts)
		{
			if (type >= 0 && fldParts != null)
			{
				foreach (IFLDPart part in fldParts.PartList)
				{
					if (type == FldPartsVectorType.NegationPartWire && part.GateFacade.GateType == GateTypeInternal.Not)
						return part;
				}

				return null;
			}
			else
			{
				return null;
			} // else
		}

		#endregion
	}
}
