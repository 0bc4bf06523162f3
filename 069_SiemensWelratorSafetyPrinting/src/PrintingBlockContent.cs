using Siemens.Welrator.Safety.Printing.Resources;

using Siemens.Automation.ObjectFrame;

using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementierungsklasse enthält die nötigen Inhalte, um den Abschnitt "Safety   //     Block-Inhalt" im Dokument anzuzeigen.
	internal class PrintingBlockContent : PrintingElement<ICoreObject>
	{
		// Summary:
		//     Initialisiert eine neue Instanz der Klasse "PrintingBlockContent".
		//
		// Parameters:
		//   failsafeInfo:
		//     Failsafe block.
		//
		//   childs:
		//     Enthält alle untergeordneten Datenobjekte für die Osm-Inhalte.
		public PrintingBlockContent(ICoreObject failsafeInfo, IEnumerable<ICoreObject> childs)
			: base(failsafeInfo, childs)
		{
		}

		#region Overrides of PrintingElement<ICoreObject>

		// Summary:
		//     Titel des Safety Block-Inhalts
		protected override string Title
		{
			// The heading text comes from the localized resource Master.SafetyBlockContent, so the
			// section title follows the user interface language rather than a fixed string.
			get
			{
				// The children passed to the constructor are the block objects listed under this
				// heading.
				return Master.SafetyBlockContent;
			}
		}

		#endregion
	}
}
