using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// RS/SR
	/// Gates. 
	/// Siehe auch: 
	/// FLDSuperSimaticCoil.cs.
	/// </summary>
	internal interface IFLDSuperSimaticCoilGate : IFLDGate
	{
		/// <summary>
		/// Gets the accepted value type for this instance.
		/// </summary>
		/// <returns></returns>
		TypeClass ValueType();
	}
}
