using Siemens.Welrator.Safety.Printing.Resources;

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementation enthält die nötigen Inhalte, um den Abschnitt "Safety-Überblick"   //     im Dokument anzuzeigen.
	internal class PrintingSummaryContent : PrintingElement<ICoreObject>
	{
		// Summary:
		//     Initialisiert eine neue Instanz der Klasse "PrintingSummaryContent".
		//
		// Parameters:
		//   failsafeInfo:
		//     Fehlersicheren Modul.
		public PrintingSummaryContent(ICoreObject failsafeInfo)
			: base(failsafeInfo, null)
		{
		}

		#region Overrides of PrintingElement<ICoreObject>

		// Summary:
		//     Titel des Safety-Überblicks.
		protected override string Title
		{
			get
			{
				return Master.SafetySummary;
			}
		}

		#endregion
	}
}
