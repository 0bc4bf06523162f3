using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementierungsklasse enthält die grundlegenden Inhalte, um das Dokument zu   //     aktualisieren.
	internal abstract class PrintingElement<T>
	{
		// Summary:
		//     Initialisiert eine neue Instanz der Klasse "PrintingElement" als automatische Eigenschaft.
		//
		// Parameters:
		//   failsafeInfo:
		//     Failsafe block.
		//
		//   childs:
		//     Alle untergeordneten Objekten besitzt.
		protected PrintingElement(ICoreObject failsafeInfo, IEnumerable<T> childs = null)
		{
			// Childs may stay null, as for the summary section, so callers must check for null
			// before they enumerate it.
			FailsafeInfo = failsafeInfo;
			Childs = childs;
		}

		// Summary:
		//     Ruft untergeordnete Objekte ab.
		public ICoreObject FailsafeInfo { get; protected set; }

		// Summary:
		//     Ruft untergeordnete Objekte ab.
		public IEnumerable<T> Childs { get; protected set; }

		// Summary:
		//     Holt den Titel als Überschrift.
		protected abstract string Title { get; }

		// Summary:
		//     Erstellt einen Überschriftsnamen "DocObjectDescriptor" mit JS-Callback wie "FailsafeReport_OpenGotoTarget"   //     aufzurufen.
		//
		// Returns:
		//     Signalisiert eine Beschreibung für den Dokumentkopf der Überschrift.
		public global::Siemens.Automation.CommonServices.Printing.Content.DocObjectDescriptor GetDocObjectDescriptor()
		{
			// The descriptor carries this element, so the printing service can hand back the same
			// instance when it renders the section.
			return new global::Siemens.Automation.CommonServices.Printing.Content.DocObjectDescriptor(this, Title, true);
		}
	}
}
