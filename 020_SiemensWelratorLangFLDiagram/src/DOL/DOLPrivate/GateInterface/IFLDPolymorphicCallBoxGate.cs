namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	 /// <summary>
	 /// Das IFLDBoxGate eines polymorphic callbox-gates.
	 /// Leitet alle Eigenschaften vom IFLDCallBoxGate ab.
	 /// Interface für alle poly-CallBox-Gates, d.h. Gate mit dem cpu-Attribut "polymorph".
	 /// Die Anfrage zumm Herausholen des xml-Parameternamen (zu diesem uId) wird via OuterGate vom Instanzenteile an LREF übergeben.
	 /// GATES: IFLDPolymorphicCallBoxGate.cs and FLDPolyCallBox.cs
	 /// </summary>
	 internal interface IFLDPolymorphicCallBoxGate : IFLDCallBoxGate, IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	 {
		/// <summary>
		/// The LREF gate wrapping this box; requests for XML parameter names go through it.
		/// </summary>
		IFLDLREFGate OuterGate
		{
			get;
			set;
		}

	 }
}
