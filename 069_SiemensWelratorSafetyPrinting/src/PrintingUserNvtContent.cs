using Siemens.Welrator.Safety.Printing.Resources;
using Siemens.Welrator.Safety.Core;

using Siemens.Automation.ObjectFrame;

using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementation enthält die nötigen Inhalte, um den Abschnitt "Verwendete benutzerdefinierte   //     Systemklassen" im Dokument anzuzeigen.
	internal class PrintingUserNvtContent : PrintingElement<FailsafeNvtData>
	{
		// Summary:
		//     Initialisiert eine neue Instanz der Klasse "PrintingUserNvtContent".
		//
		// Parameters:
		//   failsafeInfo:
		//     Fehlersicheren Modul
		//
		//   childs:
		//     Alle untergeordneten Daten die vom benutzerdefnierten Systemklasse besitzt.
		public PrintingUserNvtContent(ICoreObject failsafeInfo, IEnumerable<FailsafeNvtData> childs)
			: base(failsafeInfo, childs)
		{
		}

		#region Overrides of PrintingElement<FailsafeNvtData>

		// Summary:
		//     Titel der verwendete benutzerdefinierten Systemklassen.
		protected override string Title
		{
			get
			{
				return Master.NvtContent_Title;
			}
		}

		#endregion
	}
}
