using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// CmdAddRow adds empty lines after the marked/selected lines.
    /// </summary>
    internal class CmdAddRow : CommandBaseAddLine
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="service">VAT service the CmdAddRow belongs to.</param>
        /// <version>V12</version>
        /// <since>V12</since>
        public CmdAddRow(IVatService service) : base(service)
        {
        }

        /// <summary>
        /// This method has to determine if the given command is the responsibility of the actual command handler. 
        /// </summary>
        /// <param name="command">Command</param>
        /// <returns>True if the command is responsible for the actual command handler else it returns false.
        /// Throws exception if execution is not supported.</returns>
        /// <version>V12</version>
        /// <since>V12</since>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Unlike CheckCommand, this does not check command objects; CheckCommand does that
            // before the command runs.
            if ("IECPL.VatService.AddRow" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            return true;
        }

        /// <summary>
        /// Returns the insert position which should be used for the new line. 
        /// CmdAddROw inserts empty lines after the marked/selected lines.
        /// </summary>
        /// <param name="linesSelection">List of selected lines</param>
        /// <returns>Line number (index) for the insert position.</returns>
        /// <version>V12</version>
        /// <since>V12</since>
        internal override int GetInsertPosition(IList<VarLine> linesSelection)
        {
            // Max throws on an empty selection, so at least one line must be selected. The new
            // rows go after the highest selected line: selected lines 2, 5 and 3 give insert
            // position 6.
            int insertPos = linesSelection.Cast<VarLine>().Select(line => line.LineNum).Max();
            insertPos++;
            return insertPos;
        }

        /// <summary>
        /// Returns the multi language strings for SimpleDescription, DetailedDescription and TooltipText
        /// </summary>
        /// <param name="simpleDescription">Simple description text resource as multi language string.</param>
        /// <param name="detailedDescription">Detailed description text resource as multi language string.</param>
        /// <param name="tooltipText">ToolTipText text resource as multi language string.</param>
        /// <version>V12</version>
        /// <since>V12</since>
        internal override void GetDescriptionResources(out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("DescriptionAddRow", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            detailedDescription = new MultiLanguageString("DescriptionAddRow", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            tooltipText = new MultiLanguageString("DescriptionAddRow", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
        }

        /// <summary>
        /// Checks if commands is valid.
        /// </summary>
        /// <param name="command">Concrete command to check.</param>
        internal override void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if ("IECPL.VatService.AddRow" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }
        }
    }
}
