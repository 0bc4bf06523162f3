/*
 * Part selector configured with one family type. For PartWire it returns the first part whose gate
 * family matches that type, and for NegationPartWire the first part with a Not gate. Any other
 * kind, a negative kind or a null vector yields null.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class PartSelectorPartAndNotPart : IPartSelectorStrategy
	{
		private FamilyType m_familyType;

		/// <summary>
		/// Private, so the selector can only be built with a family type.
		/// </summary>
		private PartSelectorPartAndNotPart()
		{
			// do nothing
		}
		public PartSelectorPartAndNotPart(FamilyType ft)
		{
			m_familyType = ft;
		}

		#region IPartSelectorStrategy Members

		public IFLDPart GetPart(FldPartsVectorType type, FldPartsVector fldParts)
		{
			if (type >= 0 && fldParts != null)
			{
				foreach (IFLDPart part in fldParts.PartList)
				{
					switch (type)
					{
						case FldPartsVectorType.PartWire:
							if (part.GateFacade.FamilyFacade.FamilyType == m_familyType)
								return part;
							break;
						case FldPartsVectorType.NegationPartWire:
							if (part.GateFacade.GateType == GateTypeInternal.Not)
								return part;
							break;
					}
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
