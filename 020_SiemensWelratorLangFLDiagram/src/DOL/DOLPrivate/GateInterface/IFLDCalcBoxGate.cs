using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary>
	/// The CALCULATE box: an extensible box whose output is computed from an expression over its
	/// inputs.
	/// </summary>
	internal interface IFLDCalcBoxGate : IFLDExtensibleBinaryGate, IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
	}
}
