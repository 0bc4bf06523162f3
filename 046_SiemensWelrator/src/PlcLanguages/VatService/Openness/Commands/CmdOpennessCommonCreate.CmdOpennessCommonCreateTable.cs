using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Commands;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    /// <summary>
    /// This creates a watch table. It validates the name from the Initializer argument and then
    /// delegates to the AddNewWatchtable command.
    /// </summary>
    internal class CmdOpennessCommonCreateTable : CommandBase
    {
        private IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="service">The VatService in the M-Bridge/CAEX-Layer</param>
        /// <param name="opnsUndoDescriptionProvider">The m_OpnsUndoDescriptionProvider for CmDomainUpdateProperty, is only here because of the MBridge/CaexLayer</param>
        public CmdOpennessCommonCreateTable(IVatService service, IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider) : base(service)
        {
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;

        }

        /// <summary>
        /// Determines whether the <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Commands.CommandBase"/> is responsible for the given object and <see cref="T:Siemens.Automation.CommonServices.ICommand"/>.
        /// A command is responsible if for a given <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object which could be
        /// queried for a description, which can be used in the undo or redo string.
        /// </summary>
        /// <param name="command">Command to be executed by the <see cref="T:Siemens.Automation.CommonServices.CommandProcessor"/></param>
        /// <returns>
        /// <c>True</c> if the <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Commands.CommandBase"/> is responsible for the <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object, 
        /// otherwise <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            // This class is reached only through CmdOpennessCommonCreate, which does the
            // validation, so it accepts every command.
            return true;
        }

        /// <summary>
        /// The execution of Common.Create for tables.
        /// </summary>
        /// <param name="command">CommandObject to be executed. Should be AutoVariablesTables or ModifyVariablesTables.</param>
        /// <returns>
        /// CommandReturnCode.Success -> successful<br/>
        /// CommandReturnCode.FailedInvalid -> fails because the table name is invalid. Returns inner exception.<br/>
        /// else -> Internal error
        /// </returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // CommandObjects is indexed without a count check, so an empty list throws
            // ArgumentOutOfRangeException before this test.
            if (command.CommandObjects[0] == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult commandResult = new CommandResult(CommandReturnCodes.Success);
            // The first command object must be an ICoreObject, which is the parent the table is
            // created under. The cast throws otherwise.
            ICoreObject coreObject = (ICoreObject)command.CommandObjects[0];

            // The Initializer must be a Dictionary<string, object> that holds the WatchTableName
            // key. Otherwise the cast or the indexer throws.
            Dictionary<string, object> initializer = (Dictionary<string, object>)command.Arguments["Initializer"];

            string watchTableName = initializer["Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableName"].ToString();

            //The name check is made for all tables, not only the watchtables, so its not possible to give the specific properties
            //to the PARAMETER / FORCING error message and for example create a new force table with 
            //the name "Watch_Table_3" 

            Openness.PropertyAdapters.OpnsStringValidator opnsStringValidator = new PropertyAdapters.OpnsStringValidator();
            // A name that fails validation becomes a FailedInvalid result carrying the exception,
            // not a thrown error. No table is created in that case.
            try
            {
                opnsStringValidator.CheckName(watchTableName, "Name");
            }
            catch (UserException ex)
            {
                commandResult = new Automation.CommonServices.CommandResult(CommandReturnCodes.FailedInvalid);
                commandResult.Exception = ex;
                return commandResult;
            }

            // The original arguments are passed through, so InitialArguments such as
            // createInitialLine reach the AddNewWatchtable command.
            ICommand addTableCommand =
                   ((VatService)Service).CommandProcessor.CreateCommand("IECPL.VatService.AddNewWatchtable", new object[] { (object)coreObject }, command.Arguments);
            // The working context is copied so the sub-command runs in the same context as the
            // caller.
            addTableCommand.WorkingContext = command.WorkingContext;
            // TableName is added on top of the passed arguments. It fails if the arguments already
            // contain that key, depending on the collection.
            addTableCommand.Arguments.Add("TableName", watchTableName);
            commandResult = ((VatService)Service).CommandProcessor.Execute(addTableCommand).CommandResult;
            return commandResult;

        }

        /// <summary>
        /// This method returns the <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Openness.Commands.CmdOpennessCommonCreate"/> description. The description is context aware 
        /// and based on the <see cref="T:Siemens.Automation.CommonServices.ICommand"/>.
        /// </summary>
        /// <param name="command">Command for which the description is retireved</param>
        /// <param name="simpleDescription">The simple description of Create Tag command as string which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <param name="detailedDescription">The detailed description of Create Tag command as string which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <param name="tooltipText">The description of Create Tag command as string to be used as a tooltip text in ui which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The specified command was null.<br/>
        /// The specified coreObject was null.
        /// </exception>
        [Localizable(false)]
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // m_OpnsUndoDescriptionProvider is set here because of the Caex-Layer conception which causes a chicken-and-egg situation

            simpleDescription = detailedDescription = tooltipText =
                m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        /// <summary>
        /// Table creation through this path never offers undo.
        /// </summary>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndo;
        }

        /// <summary>
        /// This is always reported as available. The command is not checked.
        /// </summary>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return true;
        }
    }
}
