using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// Counter
	/// Gates. 
	/// Siehe auch: 
	/// FLDCounter.cs.
	/// </summary>
	internal interface IFLDCounterGate
	{
		/// <summary>
		/// Erzeugt die Debug Infos für das LineOut Pin des Counters.
		/// </summary>
		/// <param name="realStatement">Das AssignStatement welches die Gleichung beschreibt.</param>
		/// <param name="part">Das Part mit dem LineOut Pin.</param>
		/// <param name="frag">Der Fragment-Kontext.</param>
		void CreateDebugInfoForLineOutPin(IRealStatement realStatement, DOLPrivate.FLDInterface.IFLDPart part, DOLPrivate.FLDInterface.IFLDPlusFragment frag);
	}
}
