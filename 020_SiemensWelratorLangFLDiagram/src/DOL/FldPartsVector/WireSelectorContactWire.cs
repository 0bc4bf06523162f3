/*
 * Wire selector for contact gates. For PartWire it returns the first wire whose first connection
 * is a part connection on a contact-family gate. For ReferenceWire it returns the first
 * two-connection wire with a reference at either end, and any other kind yields null.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class WireSelectorContactWire : IWireSelectorStrategy
	{
		#region IWireSelectorStrategy Members

		public IFLDWire GetWire(FldPartsVectorType type, FldPartsVector fldParts)
		{
			IFLDWire wireOut = null;
			if (type >= 0 && fldParts != null)
			{
				foreach (IFLDWire wire in fldParts.WireList)
				{
					switch (type)
					{
						case FldPartsVectorType.PartWire:
							if (wire.Connections[0] is IFLDPartConnection && (wire.Connections[0] as IFLDPartConnection).Part.GateFacade.FamilyFacade.FamilyType == FamilyType.Contact)
							{
								return wire;
							}
							if (wire.Connections[0] is IFLDReference)
							{
								// A wire that starts at a reference is only a fallback, kept when
								// the vector has no parts, and a later such wire replaces an
								// earlier one. With wires [refA, refB] and no parts, refB is
								// returned, but a contact wire anywhere in the list still wins.
								if (fldParts.PartList.Count == 0)
								{
									wireOut = wire;
								}
							} // if
							break;
						case FldPartsVectorType.ReferenceWire:
							if (wire.AccessHelper.ConnectionCount == 2)
							{
								if (wire.Connections[0] is IFLDReference)
								{
									return wire;
								}
								if (wire.Connections[1] is IFLDReference)
								{
									return wire;
								}
							}
							break;
					}
				}
				return wireOut;
			}
			else
			{
				return null;
			} // else
		}

		#endregion
	}
}
