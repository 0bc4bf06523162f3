using Siemens.Welrator.Safety.Printing.Resources;

using Siemens.Automation.ObjectFrame;

using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementierungsklasse enthält die nötigen Inhalte, um den Abschnitt "Safety   //     UDT -Inhalt" im Dokument anzuzeigen.
	internal class PrintingUdtContent : PrintingElement<ICoreObject>
	{
		// Summary:
		//     Initialisiert eine neue Instanz der Klasse "PrintingUdtContent".
		//
		// Parameters:
		//   failsafeInfo:
		//     Eine Failsafeszeiger der Failsafeinformationen.
		//
		//   childs:
		//     Eine Liste von Elementen, die die Daten enthalten.
		public PrintingUdtContent(ICoreObject failsafeInfo, IEnumerable<ICoreObject> childs)
			: base(failsafeInfo, childs)
		{
		}

		// Summary:
		//     Titel der Safety-UDT-Inhalt.
		protected override string Title
		{
			get
			{
				return Master.SafetyUdtContent;
			}
		}
	}
}
