using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Commands;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    /// <summary>
    /// Dispatcher for Common.Create. It routes to entry creation when the first command object is a
    /// watch or force table, and otherwise to table creation when argument 0 names the watch table
    /// type.
    /// </summary>
    internal class CmdOpennessCommonCreate : CommandBase
    {
        private CmdOpennessCommonCreateWatchTableEntry m_cmdOpennessCommonCreateWatchTableEntry;
        private CmdOpennessCommonCreateForceTableEntry m_cmdOpennessCommonCreateForceTableEntry;

        #region internal properties
        /// <summary>
        /// The command responsible for creating watch table entries
        /// </summary>
        internal CmdOpennessCommonCreateWatchTableEntry CreateWatchTableEntry
        {
            get
            {
                if (m_cmdOpennessCommonCreateWatchTableEntry == null)
                {
                    // Each created entry command gets its own new engineering state object.
                    // Nothing here passes the engineering state on from the caller.
                    m_cmdOpennessCommonCreateWatchTableEntry = new CmdOpennessCommonCreateWatchTableEntry(Service, new OpnsEngineeringState());
                }
                return m_cmdOpennessCommonCreateWatchTableEntry;
            }
        }

        /// <summary>
        /// The command responsible for creating force table entries
        /// </summary>
        internal CmdOpennessCommonCreateForceTableEntry CreateForceTableEntry
        {
            get
            {
                if (m_cmdOpennessCommonCreateForceTableEntry == null)
                {
                    m_cmdOpennessCommonCreateForceTableEntry = new CmdOpennessCommonCreateForceTableEntry(Service);
                }
                return m_cmdOpennessCommonCreateForceTableEntry;
            }
        }

        /// <summary>
        /// The command responsible for creating tables
        /// </summary>
        internal CmdOpennessCommonCreateTable CmdCommonCreateTable
        {
            get
            {
                if (m_CmdCommonCreateTable == null)
                {
                    // The table command gets a new undo description provider of its own rather
                    // than the one injected into this class.
                    m_CmdCommonCreateTable = new CmdOpennessCommonCreateTable(Service, new OpnsUndoDescriptionProvider());
                }
                return m_CmdCommonCreateTable;
            }
        }

        #endregion internal properties

        /// <summary>
        /// The command responsible for OpnsCommonCreate for table commands
        /// </summary>
        private CmdOpennessCommonCreateTable m_CmdCommonCreateTable;
        /// <summary>
        /// The constructor injects this provider, and GetDescription uses it instead of deriving a
        /// description from the command.
        /// </summary>
        private IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="service">The VatService in the M-Bridge/CAEX-Layer</param>
        /// <param name="opnsUndoDescriptionProvider">The m_OpnsUndoDescriptionProvider for CmDomainUpdateProperty, is only here because of the MBridge/CaexLayer</param>
        public CmdOpennessCommonCreate(IVatService service, IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider) : base(service)
        {
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        /// <summary>Checks the input command</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to check.</param>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands without command Objects is not assumed.</exception>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // The command ID must match exactly, with case, because this is an ordinal string
            // comparison.
            if ("Common.Create" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " +
                        command.CommandID +
                        " is not supported.");
            }
            if ((command.CommandObjects == null) || (command.CommandObjects.Count == 0))
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " +
                    command.CommandID +
                    " without command objects is not supported.");
            }
        }

        /// <summary>
        /// To check if the incoming command is a table command.
        /// </summary>
        /// <param name="command">Command to check</param>
        /// <returns>True if it is a table command, else false</returns>
        private bool IsCreateTableCommand(ICommand command)
        {
            bool result = false;
            // Argument 0 must exist and not be null, or GetValue or ToString throws. The type is
            // compared by full name string, not by type identity.
            if (command.Arguments.AllValues.GetValue(0).ToString() == typeof(BrowsableWatchTable).ToString())
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// To check if the incoming command is a watch table entry command.
        /// </summary>
        /// <param name="command">Command to check</param>
        /// <returns>True if it is a watchentry command, else false</returns>
        private bool IsWatchTableEntry(ICommand command)
        {
            bool result = false;
            // The is-check already rejects null, so the explicit null test only makes the intent
            // clear.
            if (command.CommandObjects[0] != null && command.CommandObjects[0] is BrowsableWatchTable)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// To check if the incoming command is a force table enquiry command.
        /// </summary>
        /// <param name="command">Command to check</param>
        /// <returns>True if it is a force command, else false</returns>
        private bool IsForceTableEntry(ICommand command)
        {
            bool result = false;
            if (command.CommandObjects[0] != null && command.CommandObjects[0] is BrowsableForceTable)
            {
                result = true;
            }
            return result;
        }

        /// <summary>The execution of Common.Create.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed by the command processor.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <returns>
        /// <see cref="T:Siemens.Automation.CommonServices.CommandResult"/>.
        /// </returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // CheckCommand guarantees at least one command object, so the index 0 accesses below
            // are within range.
            CheckCommand(command);
            CommandResult result;

            // The order matters. Entry checks test the command object type and come first. The
            // table check reads argument 0 and runs only when neither entry type matched.
            if (IsWatchTableEntry(command))
            {
                result = CreateWatchTableEntry.Execute(command);
            }

            else if (IsForceTableEntry(command))
            {
                result = CreateForceTableEntry.Execute(command);
            }

            else if (IsCreateTableCommand(command))
            {
                // Table creation always receives an InitialArguments collection. A missing
                // collection is created and attached to the command, which means the command is
                // changed.
                NameObjectCollection nameObjectCollection = (command.Arguments["InitialArguments"] as NameObjectCollection);
                if (nameObjectCollection == null)
                {
                    nameObjectCollection = new NameObjectCollection();
                    command.Arguments.Add("InitialArguments", nameObjectCollection);
                }
                // This adds createInitialLine=false, so a new table created through this path
                // starts without a line. Add on a collection that already has this key may fail or
                // duplicate it, depending on NameObjectCollection.
                nameObjectCollection.Add("createInitialLine", false);
                result = CmdCommonCreateTable.Execute(command);
            }
            else
            {
                // Objects of any other type are rejected. This also happens when a null first
                // object failed every check, and then GetType throws a NullReferenceException
                // instead.
                throw new VatServiceInvalidOperationException(
                    "The execution of command " +
                    command.CommandID +
                    " for the given object type " + command.CommandObjects[0].GetType().ToString() +
                    " is not supported.");
            }

            return result;
        }

        /// <summary>Determines whether the <see cref="T:Siemens.Automation.CommonServices.CommandBase"/> is responsible for the given object and <see cref="T:Siemens.Automation.CommonServices.ICommand"/>.
        /// A command is responsible if for a given <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object which could be
        /// queried for a description, which can be used in the undo or redo string.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed by the <see cref="T:Siemens.Automation.CommonServices.CommandProcessor"/></param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceException">The execution of commands without command objects is not supported.</exception>
        /// <returns>
        /// <c>True</c> if the <see cref="T:Siemens.Automation.CommonServices.CommandBase"/> is responsible for the <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object, 
        /// otherwise <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if ("Common.Create" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " +
                        command.CommandID +
                        " is not supported.");
            }
            if ((command.CommandObjects == null) || (command.CommandObjects.Count == 0))
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " +
                    command.CommandID +
                    " without command objects is not supported.");
            }
            // This class claims any valid Common.Create command. An invalid one throws instead of
            // returning false.
            return true;
        }

        /// <summary>This method checks if the command is available.
        /// Updates the state of the UI Elements like the command menu.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed by the command processor.</param>
        /// <param name="updateUi">Command UI Update object.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <returns>
        /// <c>True</c> if the command is available, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Already checked by CheckCommand.")]
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }

            // VatServiceTestCase_viii
            CheckCommand(command);
            // Availability is always true once the command passes validation.
            return true;
        }

        /// <summary>Description of the Common.Create command.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">A command for which a description is supposed to be returned.</param>
        /// <param name="simpleDescription">The simple description of Common.Create command as string which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <param name="detailedDescription">The detailed description of Common.Create command as string which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <param name="tooltipText">The description of Common.Create command as string to be used as a tooltip text in ui which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "as per design.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Already checked by CheckCommand.")]
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);

            // m_OpnsUndoDescriptionProvider is set here because of the Caex-Layer conception which causes a chicken-and-egg situation

            simpleDescription = detailedDescription = tooltipText =
                m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        /// <summary>The undo behaviour of Common.Create.</summary>
        /// <remarks>Method URS-ID: unassigned</remarks>
        /// <param name="command">Command to be executed by the command processor.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <returns>
        /// <see cref="T:Siemens.Automation.CommonServices.TargetUndoBehavior"/>
        /// </returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // VatServiceTestCase_xiii
            CheckCommand(command);
            // no undo for the watch table entry, because no watch table entry is created, only a list type entry
            // watch table entry will only created in execute changes
            var result = TargetUndoBehavior.NoUndo;
            // Create never offers undo, whichever branch Execute took.
            return result;
        }
    }
}
