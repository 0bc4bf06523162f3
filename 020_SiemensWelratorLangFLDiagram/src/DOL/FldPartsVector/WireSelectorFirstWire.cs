/*
 * Wire selector that returns the first wire of the vector for any non-negative kind. It returns
 * null when the kind is negative, the vector is null or it holds no wires.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class WireSelectorFirstWire : IWireSelectorStrategy
	{
		#region IWireSelectorStrategy Members

		public DOLPrivate.FLDInterface.IFLDWire GetWire(FldPartsVectorType type, FldPartsVector fldParts)
		{
			if (type >= 0 && fldParts != null && fldParts.WireList.Count > 0)
				return fldParts.WireList[0];
			return null;
		}

		#endregion
	}
}
