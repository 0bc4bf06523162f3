using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// FlipFlop
	/// Gates. 
	/// Siehe auch: 
	/// FLD_SR_Group.cs, 
	/// FLDFlipFlopGateGeneration.cs sowie 
	/// FLDFlipFlopGateGenerationTIA.cs.
	/// </summary>
	internal interface IFLDFlipFlopGate
	{
		/// <summary>
		/// Erzeugt die Debug Infos anhand der im Part angegebenen Initialwerte. Auf dem LineOut-
		/// Pin der Gate wird der Wert ausgelesen und der Debug-Info zugewiesen.
		/// </summary>
		/// <param name="lineOutConnection">Die Con für den LineOut Pin.</param>
		/// <param name="frag">Der Fragment-Kontext.</param>
		void CreateDebugInfoForLineOutPin(IFLDPartConnection lineOutConnection, DOLPrivate.FLDInterface.IFLDPlusFragment frag);	
	}
}
