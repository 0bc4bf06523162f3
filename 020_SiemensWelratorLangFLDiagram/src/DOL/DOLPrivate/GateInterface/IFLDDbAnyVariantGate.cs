namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle DBAnyVariant Gates. 
	/// Siehe auch: 
	/// FLDDbAnyVariant.cs
	/// </summary>
	internal interface IFLDDbAnyVariantGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		/// <summary>
		/// Generates code for the box behind the given connection into the fragment; it returns
		/// nothing, so all output goes into frag.
		/// </summary>
		void Compile(DOLPrivate.FLDInterface.IFLDPartConnection con, DOLPrivate.FLDInterface.IFLDPlusFragment frag);
	}
}
