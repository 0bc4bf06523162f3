using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FamilyFacade
{
	/// <summary>
	/// Thin facade over the family of one part's gate: every call forwards to Part.Gate.Family,
	/// filling in the target type of the part's network.
	/// </summary>
	internal class PartFamilyFacade : IPartFamilyFacade
	{
		public PartFamilyFacade(Part part)
		{
			if (part == null)
			{
				throw new ArgumentNullException("part");
			}
			Part = part;
		}

		public IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> GetPins()
		{
			return Family.GetPins(Part.Net.TargetType);
		}

		public FamilyType FamilyType
		{
			get { return Family.Type; }
		}

		public IFamilyTemplateInfo[] TemplateParameterInfo
		{
			get { return Family.TemplateParameterInfo; }
		}

		private Part Part { get; }

		private IFLDFamily Family
		{
			// Not cached; the facade always reflects the family of the part's current gate.
			get { return Part.Gate.Family; }
		}
	}
}
