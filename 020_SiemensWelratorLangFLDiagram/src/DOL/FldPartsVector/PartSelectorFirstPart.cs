/*
 * Part selector that checks only that the requested kind is non-negative and then returns the
 * first part of the vector. It returns null when the vector is null, has no part list or has no
 * parts.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class PartSelectorFirstPart : IPartSelectorStrategy
	{
		#region IPartSelectorStrategy Members

		public IFLDPart GetPart(FldPartsVectorType type, FldPartsVector fldParts)
		{
			if (type >= 0 && fldParts != null && fldParts.PartList != null && fldParts.PartList.Count >= 1)
				return fldParts.PartList[0];
			return null;
		}

		#endregion
	}
}
