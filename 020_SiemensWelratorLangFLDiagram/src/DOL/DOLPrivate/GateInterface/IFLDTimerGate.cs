using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// Timer
	/// Gates. 
	/// Siehe auch: 
	/// FLDTimerGate.cs.
	/// </summary>
	internal interface IFLDTimerGate
	{
		/// <summary>
		/// Erzeugt die Debug Infos für das LineOut Pin des Gates.
		/// </summary>
		/// <param name="realStatement">Das AssignStatement welches die Gleichung beschreibt.</param>
		/// <param name="lineOutConnection">Die Con für den LineOut Pin.</param>
		/// <param name="frag">Der Fragment-Kontext.</param>
		void CreateDebugInfoForLineOutPin( IRealStatement realStatement, DOLPrivate.FLDInterface.IFLDPartConnection lineOutConnection, DOLPrivate.FLDInterface.IFLDPlusFragment frag );
	}
}
