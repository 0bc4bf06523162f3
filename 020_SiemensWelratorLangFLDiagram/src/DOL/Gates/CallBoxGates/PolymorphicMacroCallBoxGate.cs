/*
 * Declares a polymorphic call-box gate subtype that adds no state or behaviour of its own; all of
 * its work is inherited from PolymorphicCallBoxGate.
 */
using Siemens.Welrator.Lang.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.LibGateImplementation;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates
{
	internal class PolymorphicMacroCallBoxGate : PolymorphicCallBoxGate
	{
		/// <summary>
		/// No argument is checked or stored here; the base constructor receives family, type and
		/// equivInstructionGate unchanged.
		/// </summary>
		public PolymorphicMacroCallBoxGate(IFLDFamily family, GateTypeInternal type, IFLDGate equivInstructionGate) :
			base(family, type, equivInstructionGate)
		{
		}
	}
}
