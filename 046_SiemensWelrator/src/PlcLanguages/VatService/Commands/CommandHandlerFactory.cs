/*
 * Maps command identifier strings to newly built command targets for the watch-table service.
 * IsCommandSupported reports whether an identifier is known, and CreateCommandHandler builds a
 * fresh handler for it on every call, with nothing cached. Handlers receive the shared service,
 * and some also receive collaborators read from it, such as the command processor, format provider
 * access, core object factory or data exchange service. VatCommandHandler asks IsCommandSupported
 * first, because CreateCommandHandler throws for any identifier it has no case for.
 */
using System;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Commands;
using Siemens.Welrator.PlcLanguages.VatService.Paste;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    internal class CommandHandlerFactory : ICommandHandlerFactory
    {
        /// <summary>
        /// Kept as the concrete service type because the factory reads several members from it and
        /// passes it into more than one constructor parameter.
        /// </summary>
        private VatService Service { get; }

        /// <summary>
        /// There is no null check here, so a null service surfaces only when CreateCommandHandler
        /// dereferences it or a handler constructor rejects it.
        /// </summary>
        public CommandHandlerFactory(VatService service)
        {
            Service = service;
        }

        /// <summary>
        /// A null identifier falls to the default branch and yields false; matching is exact and
        /// case-sensitive.
        /// </summary>
        public bool IsCommandSupported(String commandId)
        {
            switch (commandId)
            {
                // This list must hold exactly the identifiers that CreateCommandHandler has cases
                // for (both switches now cover the same 24). An entry here without a case there
                // makes creation throw ArgumentException.
                case "Common.Reset":
                case "Common.Paste":
                case "Common.SetProperties":
                case "IECPL.VatService.AddNewWatchtable":
                case "IECPL.VatService.CreateNewVarLine":
                case "IECPL.VatService.AddDefaultEmptyLine":
                case "IECPL.VatService.SetColumnVisibility":
                case "Common.SubPaste":
                case "Application.VarTableSubPasteSpecial":
                case "Application.VarTableSubPaste":
                case "IECPL.VatService.AdaptIdents":
                case "IECPL.VatService.MergeForcedOperandsAndValues":
                case "IECPL.VatService.UpdateChangedAndMergedIdents":
                case "Common.Delete":
                case "Common.Create":
                case "Common.SetProperty":
                case "IECPL.VatService.SetColumnWidth":
                case "IECPL.VatService.OpenForceTable":
                case "IECPL.VatService.VarTableImport":
                case "IECPL.VatService.VarTableExport":
                case "IECPL.VatService.GotoDefinition":
                case "IECPL.VatService.AddRow":
                case "IECPL.VatService.InsertRow":
                case "IECPL.VatService.InsertCommentLine":
                    return true;
                default:
                    return false;
            }
        }

        public ICommandTarget CreateCommandHandler(String commandId)
        {
            // Both null and empty identifiers throw ArgumentNullException here, whereas
            // IsCommandSupported simply answers false for them.
            if (String.IsNullOrEmpty(commandId))  {
                throw new ArgumentNullException(nameof(commandId));
            }

            ICommandTarget result = null;
            switch (commandId)
            {
                case "Common.Reset":
                    // Each Openness-based handler gets its own new OpnsUndoDescriptionProvider
                    // instead of a shared one.
                    result = new CmdOpennessCommonResetTable(Service, new OpnsUndoDescriptionProvider());
                    break;
                case "Common.SetProperties":
                    result = new CmdOpennessCommonSetProperties(Service, new OpnsUndoDescriptionProvider());
                    break;
                case "Common.Create":
                    result = new CmdOpennessCommonCreate(Service, new OpnsUndoDescriptionProvider());
                    break;
                case "IECPL.VatService.AddNewWatchtable":
                    // The service is passed in two parameter positions, alongside its core object
                    // factory.
                    result = new CmdCreateTable(Service, Service, Service.CoreObjectFactory);
                    break;
                case "IECPL.VatService.AddDefaultEmptyLine":
                    result = new CmdOpennessAddDefaultEmptyLine(Service, new OpnsUndoDescriptionProvider());
                    break;
                // Both paste identifiers share one handler type, built with a paste handler
                // factory that uses the service's command processor and default value format
                // provider.
                case "Common.Paste":
                case "Common.SubPaste":
                    result = new CmdCommonPaste(Service, new PasteHandlerFactory(Service.CommandProcessor, Service.FormatProviderAccess.DefaultValueFormatProvider));
                    break;
                case "Application.VarTableSubPasteSpecial":
                    result = new CmdTableSubPasteSpecial(Service, Service.CommandProcessor);
                    break;
                case "Application.VarTableSubPaste":
                    result = new CmdTableSubPaste(Service, Service.CommandProcessor);
                    break;
                case "IECPL.VatService.CreateNewVarLine":
                    result = new CmdCreateLine(Service);
                    break;
                case "IECPL.VatService.MergeForcedOperandsAndValues":
                    result = new CmdMergeForceOperandsAndValues(Service);
                    break;
                case "Common.Delete":
                    result = new CmdOpennessCommonDelete(Service, new OpnsUndoDescriptionProvider());
                    break;
                case "Common.SetProperty":
                    result = new CmdCommonSetProperty(Service);
                    break;
                case "IECPL.VatService.SetColumnVisibility":
                    result = new CmdSetColumnVisibility(Service);
                    break;
                case "IECPL.VatService.SetColumnWidth":
                    result = new CmdSetColumnWidth(Service);
                    break;
                case "IECPL.VatService.AdaptIdents":
                    result = new CmdAdaptIdents(Service, Service.FormatProviderAccess, new HandleIdentChanges());
                    break;
                case "IECPL.VatService.OpenForceTable":
                    result = new CmdOpenForceTable(Service, Service);
                    break;
                case "IECPL.VatService.VarTableImport":
                    // CmdVarTableImport throws ArgumentNullException at this point if the service
                    // has no data exchange service.
                    result = new CmdVarTableImport(Service, Service.DataExchangeService);
                    break;
                case "IECPL.VatService.VarTableExport":
                    result = new CmdVarTableExport(Service, Service.DataExchangeService);
                    break;
                case "IECPL.VatService.AddRow":
                    result = new CmdAddRow(Service);
                    break;
                case "IECPL.VatService.InsertRow":
                    result = new CmdInsertRow(Service);
                    break;
                case "IECPL.VatService.UpdateChangedAndMergedIdents":
                    result = new CmdUpdateChangedAndMergedIdents(Service);
                    break;
                case "IECPL.VatService.InsertCommentLine":
                    result = new CmdInsertCommentLine(Service);
                    break;
                case "IECPL.VatService.GotoDefinition":
                    // This is the only handler built without the service.
                    result = new CmdGoToDefinition();
                    break;
                default:
                    // Reached only for identifiers outside the list above, so callers that check
                    // IsCommandSupported first never hit it.
                    throw new ArgumentException("The command '" + commandId + "' is not supported.", nameof(commandId));
            }

            return result;
        }
    }
}
