using Siemens.Welrator.Safety.Printing.Resources;

using Siemens.Automation.ObjectFrame;

using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementation enthält die nötigen Inhalte, um den Abschnitt "Verwendete Systemklassen"   //     im Dokument anzuzeigen.
	internal class PrintingSystemNvtContent : PrintingElement<SystemNvtData>
	{
		// Summary:
		//     Initialisiert eine neue Instanz der "PrintingSystemNvtContent" Klasse.
		//
		// Parameters:
		//   failsafeInfo:
		//     Fehlersicheren Modul.
		//
		//   childs:
		//     Alle untergeordneten Daten, die der Systemklasse besitzt.
		public PrintingSystemNvtContent(ICoreObject failsafeInfo, IEnumerable<SystemNvtData> childs)
			: base(failsafeInfo, childs)
		{
		}

		#region Overrides of PrintingElement<SystemNvtData>

		// Summary:
		//     Titel der verwendete Systemklassen.
		protected override string Title
		{
			get
			{
				return Master.SystemNvts_Header;
			}
		}

		#endregion
	}
}
