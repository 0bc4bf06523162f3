using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// unaren Gates. 
	/// Siehe auch: 
	/// HardwareRead.cs
	/// HardwareWrite.cs
	/// MemorySet.cs
	/// MemoryReset.cs
	/// MemoryResetBlock.cs
	/// MemorySetBlock.cs
	/// BitCount.cs
	/// FLDINV_GetErrorCode.cs
	/// FLDINV_ErrorClr.cs
	/// FLDINV_EnDis.cs
	/// FLDINV_Diag.cs
	/// FLD_ALLOC.cs
	/// FLD_FREE.cs
	/// </summary>
	internal interface IFLDUnaryTypedGate
	{
		/// <summary>
		/// Gibt an, ob das Gate zur Compilezeit berechnet werden kann.
		/// </summary>
		/// <returns>True, wenn das Gate berechnet werden kann, false sonst.</returns>
		bool CanCalculateRlo();

		/// <summary>
		/// Berechnet die Attribute für das Ausgangspart, wenn die Eingänge/Referenzen
		/// bekannt sind.
		/// </summary>
		/// <param name="frag">Der Fragment-Kontext</param>
		/// <param name="type">Der bestimmte Typ.</param>
		/// <param name="inValue">Der Inputoperand</param>
		/// <param name="outValue">Der Outputoperand</param>
		IDebugOperand CalculateRlo( IFLDPlusFragment frag, TypeClass type, IConvertibleOperand inValue, IConvertibleOperand outValue );
	}
}
