/*
 * Gives switch-box parts their pin-operator dictionary by taking it from the shared templated base
 * with the switch-box template type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{

	class SwitchBoxAttributes : GenericTemplatedPartAttributes
	{
		internal SwitchBoxAttributes(IFLDNet net, IFLDGate gate)
		: base(net, gate)
		{

		}

		public override IDictionary<string, string> PinOperatorDict
		{
			get
			{
				// Each read calls the base again, because this class keeps no dictionary of its
				// own.
				return GetTemplateDict(TemplateType.SWITCH_BOX);
			}
		}
	}
}
