using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// Switches
	/// Gates. 
	/// Siehe auch: 
	/// FLD_SelectGroup.cs
	/// FLD_CalcGroup.cs
	/// FLDExtSelect.cs
	/// und CompareGeneration.cs
	/// </summary>
	internal interface IFLDSwitchGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		/// <summary>
		/// Reads the compare relation from the part pin or from an operator string.
		/// </summary>
		Condition GetRelation( DOLPrivate.FLDInterface.IFLDPart part, string pinname );
		Condition GetRelation( string sOp );
	}
}
