using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.HwConfiguration.FHwcn.Enums;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementation der Befehlsziel-Antwort im Zusammenhang mit dem Dokumentation-Service.
	internal class DocumentSelectionCommandTarget : AbstractDlc, ICommandTarget, IServiceProvider
	{
		// Summary:
		//     Aktualisiert die referenzierten DLC-Instanzen mit den von der DLC-Verwaltung   //     gelieferten aktuellen DLC-Instanzen.
		protected override void OnPostAttach()
		{
			// The extractor is registered when the DLC is attached; PrintFromEditor resolves it
			// later as the documentation provider.
			Register<FailsafeContentExtractor>(Dlcs.FailsafeContentExtractor);
		}

		// Summary:
		//     Erstellt ein Makro mit dem angegebenen Befehl.
		//
		// Parameters:
		//   command:
		//     Die Anweisung.
		//
		// Returns:
		//     Null, oder. kann nicht makroschreibbar sein.
		public string CreateMacro(ICommand command)
		{
			// Returning null means this command is never recorded as a macro.
			return null;
		}

		// Summary:
		//     Gibt das Ergebnis der Ausführung zurück.
		//
		// Parameters:
		//   command:
		//     Der zu ausführende Befehl.
		//
		// Returns:
		//     Kann keine andere Rückgabecode als CommandReturnCodes.Failed.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird ausgelöst, wenn der Parameter 'Befehl' Null ist.
		public CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			// Only the document selection request is handled. Any other command returns
			// NotHandled, so other targets can still respond to it.
			if (command.CommandID == "Common.DocumentSelectionRequest")
			{
				// The "FCpu" argument is cast directly to ICoreObject, so a missing entry or
				// another type throws here.
				return PrintFromEditor(BusinessLogicHelper.GetFailsafeInfoCore(GetControllerTargetFromCommand(command), base.FailsafeObjectFactory));
			}
			return new CommandResult(CommandReturnCodes.NotHandled);
		}

		// Summary:
		//     Gibt eine Kurzbeschreibung der Wirkung der angegebenen Anweisung zurück.
		//
		// Parameters:
		//   command:
		//     Die Anweisung.
		//
		//   simpleDescription:
		//     Kurzbeschreibung
		//
		//   detailedDescription:
		//     detailierte Beschreibung
		//
		//   tooltipText:
		//     Beschreibung des Tooltip-Textes.
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = string.Empty;
			detailedDescription = string.Empty;
			tooltipText = string.Empty;
		}

		// Summary:
		//     Gibt ein Enum vom Typ TargetUndoBehavior zurück.
		//
		// Parameters:
		//   command:
		//     Der zu prüfende Befehl.
		//
		// Returns:
		//     Der Objektverhalten.
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.CannotBeUndone;
		}

		// Summary:
		//     Gibt an, ob dieses Ziel für den angegebenen Befehle zuständig ist.
		//
		// Parameters:
		//   command:
		//     Der zu prüfende Befehl.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird ausgelöst, wenn der Parameter 'Befehl' Null ist.
		//
		// Returns:
		//     true , wenn das Ziel den Befehl verarbeitet, andernfalls false .
		public bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			return command.CommandID == "Common.DocumentSelectionRequest";
		}

		// Summary:
		//     Updates the command UI.
		//
		// Parameters:
		//   command:
		//     The command.
		//
		//   updateUI:
		//     The update UI.
		//
		// Returns:
		//     ken sie die zu prüfenden Befehlsstatus zurückgeben, wenn der Status, und False zurückgeben   //     wird geändert.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird ausgelöst, wenn der Parameter' Befehl' oder' updateUI' Null ist.
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (updateUI == null)
			{
				throw new ArgumentNullException("updateUI");
			}
			// Inside the PLC simulation scope the command is always disabled, whatever its ID.
			if (command.WorkingContext.Scope == WorkingContextScope.IecPlcSimulation.ToString())
			{
				updateUI.Enabled = false;
				return updateUI.Enabled;
			}
			updateUI.Enabled = (command.CommandID == "Common.DocumentSelectionRequest");
			return updateUI.Enabled;
		}

		// Summary:
		//     Ruft einen Dienst ab.
		//
		// Parameters:
		//   serviceType:
		//     Der Dienstetyp.
		//
		// Returns:
		//     Wenn der Service vorhanden ist, geben Sie einen Service zurück oder geben Sie Null   //     zurück.
		public object GetService(Type serviceType)
		{
			return null;
		}

		// Summary:
		//     Startet den Ausdruck von aus dem Safety-Editor.
		//
		// Parameters:
		//   failsafeInfo:
		//     Das Objekt, für das der Ausdruck initiiert wird.
		private CommandResult PrintFromEditor(ICoreObject failsafeInfo)
		{
			if (failsafeInfo == null)
			{
				// If no failsafe object is found for the CPU, NotHandled is returned instead of an
				// empty document.
				return new CommandResult(CommandReturnCodes.NotHandled);
			}
			DocumentationObjectParameter documentationObjectParameter = new DocumentationObjectParameter();
			documentationObjectParameter.DocumentationServiceProvider = Resolve<FailsafeContentExtractor>();
			documentationObjectParameter.DocumentationObjectName = typeof(FailsafeInfo).Name;
			// These options allow single omittable and non-omittable sections and include goto
			// targets that can be jumped to.
			documentationObjectParameter.SupportedDocumentationOptions = (DocumentationOption.SingleOmmittableSection | DocumentationOption.SingleNotOmmittableSection | DocumentationOption.IncludeGotoTargets);
			documentationObjectParameter.DocumentationObject = failsafeInfo;
			return new CommandResult(CommandReturnCodes.Completed, documentationObjectParameter);
		}

		// Summary:
		//     Findet den ICoreObject zurück, dem der aktuelle Command zugeordnet ist.
		//
		// Parameters:
		//   command:
		//     «Instance»Der Command, mit dessen Hilfe der ICoreObject gefunden wird.
		private ICoreObject GetControllerTargetFromCommand(ICommand command)
		{
			return (ICoreObject)command.Arguments["FCpu"];
		}

		/// <summary>
		/// The private constructor stops direct construction; instances come only through the DLC
		/// mechanism.
		/// </summary>
		private DocumentSelectionCommandTarget()
		{
		}
	}
}
