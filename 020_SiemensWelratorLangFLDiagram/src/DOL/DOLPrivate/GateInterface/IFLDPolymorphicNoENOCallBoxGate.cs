using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary>
	/// A polymorphic call box without an ENO output.
	/// </summary>
	internal interface IFLDPolymorphicNoENOCallBoxGate : IFLDPolymorphicCallBoxGate, IFLDCallBoxGate, IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
	}
}
