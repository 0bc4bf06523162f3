using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	 /// <summary>
	 /// Oberfläche für alle IFLDIECCounter-Gates. GATES: FLDIECCounter.cs.
	 /// </summary>
	 internal interface IFLDIECCounterGate : IFLDBoxGate, IFLDGate
	 {
		 /// <summary>
		 /// Checks the NOP nodes of the counter node; a false result marks the node as invalid.
		 /// </summary>
		 bool CheckNopNodes( DOLPrivate.FLDInterface.IFLDNode node );
	 }
}
