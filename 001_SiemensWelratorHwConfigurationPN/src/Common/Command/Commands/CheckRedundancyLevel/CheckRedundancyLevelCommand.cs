/*
 * Builds an undoable command that gathers one redundancy level check item per interface submodule.
 * Each AddCheckRedundancyLevelCommandItem call creates an item and wires it to this command, the
 * shared validator and a fresh item macro support. It then names the item from the submodule and
 * appends it to Items. The validator is loaded on first read and cached. The constructor already
 * reads it, so the load happens when the command is built. The command's own macro support writes
 * to the stream writer taken from the common command parameter.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CheckRedundancyLevel.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CheckRedundancyLevel
{
    /// <summary>
    /// The command for checking configuration according to deleting interface command redundancy level
    /// </summary>
    internal sealed class CheckRedundancyLevelCommand : BaseCommand, ICheckRedundancyLevelCommand
    {
        #region ICheckRedundancyLevelCommand Members

        /// <summary>
        /// Adds the command item for the interface submodule specified by its core object.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule to check.</param>
        /// <returns>The command item.</returns>
        public ICheckRedundancyLevelCommandItem AddCheckRedundancyLevelCommandItem(ICoreObject interfaceSubmodule)
        {
            // Every call creates its own item, so each interface submodule is checked separately.
            CheckRedundancyLevelCommandItem = new CheckRedundancyLevelCommandItem(this, SystemRedundancyLevelValidator, new CheckRedundancyLevelCommandItemMacroSupport());
            // A null submodule throws here, after the item is created but before it reaches Items,
            // so nothing is registered for it.
            CheckRedundancyLevelCommandItem.InterfaceSubModule = interfaceSubmodule ?? throw new System.ArgumentNullException(nameof(interfaceSubmodule));
            // The name kept in the item's macro support is the utilities facade's string for the
            // submodule.
            CheckRedundancyLevelCommandItem.CheckRedundancyLevelCommandItemMacroSupport.SubModuleName = CoreObjUtilities.GetString(interfaceSubmodule);
            Items.Add(CheckRedundancyLevelCommandItem);
            // The item is also kept in CheckRedundancyLevelCommandItem, so after any call that
            // property refers to the latest item added.
            return CheckRedundancyLevelCommandItem;
        }
        #endregion

        #region BL: construction

        /// <summary>
        /// The common parameter's StreamWriter is where this command's macro output is written.
        /// </summary>
        public CheckRedundancyLevelCommand(ICommonCommandParameter commonCommandPar)
            : base(commonCommandPar)
        {
            var checkRedundancyLevelCommandItemMacroSupport = new CheckRedundancyLevelCommandItemMacroSupport();
            // Reading SystemRedundancyLevelValidator here triggers its lazy load, so the load is
            // attempted before any item is added.
            CheckRedundancyLevelCommandItem = new CheckRedundancyLevelCommandItem(this, SystemRedundancyLevelValidator, checkRedundancyLevelCommandItemMacroSupport);

            // get the macro support
            MacroSupport = new CommandMacroSupport(commonCommandPar.StreamWriter);
            // CoreObjUtilities is get-only, so the constructor is the only place it can be
            // assigned, and AddCheckRedundancyLevelCommandItem depends on it.
            CoreObjUtilities = new CoreObjectPNUtilitiesFacade();
        }

        #endregion

        #region IBaseCommand Members

        public override string CommandId { get { return "Hwcn.CommonInterface.CheckRedundancyLevel"; } }

        /// <summary>
        /// the undo behavior for the change.
        /// </summary>
        /// <returns>TargetUndoBehavior.Undoable</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Reports Undoable, unlike the ring query command in this document, which reports
            // NoUndo.
            return TargetUndoBehavior.Undoable;
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null) throw new System.ArgumentNullException(nameof(command));

            // All three texts are the command's ID, so no separate wording is produced.
            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }

        #endregion

        #region Internal stuff

        /// <summary>
        /// Gets or sets the system redundancy level validator.
        /// </summary>
        /// <value>The system redundancy level validator.</value>
        internal ISystemRedundancyLevelValidator SystemRedundancyLevelValidator
        {
            get
            {
                // Because the load result is cast with as, an object that is not an
                // ISystemRedundancyLevelValidator leaves the field null, and the next read tries
                // to load again.
                if (m_SystemRedundancyLevelValidator == null)
                {
                    // The validator is resolved by its type name through the working context's
                    // DlcManager instead of being constructed here.
                    m_SystemRedundancyLevelValidator = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SystemRedundancyLevelValidator") as ISystemRedundancyLevelValidator;
                }
                return m_SystemRedundancyLevelValidator;
            }
            set
            {
                // A non-null value means later reads skip the lazy load; assigning null makes the
                // next read load again.
                m_SystemRedundancyLevelValidator = value;
            }
        }
        protected override ICommandMacroSupport MacroSupport { get; set; }

        internal override bool ModelChangesAllowed { get { return true; } }
        #endregion

        #region PN: Members

        /// <summary>
        /// System redundancy level validator.
        /// </summary>
        private ISystemRedundancyLevelValidator m_SystemRedundancyLevelValidator;

        /// <summary>
        /// Holds the item built in the constructor until the first Add call, and the most recently
        /// added item after that.
        /// </summary>
        private ICheckRedundancyLevelCommandItem4PN CheckRedundancyLevelCommandItem { get; set; }
        private ICoreObjectPNUtilitiesFacade CoreObjUtilities { get; }
        #endregion PN: Members
    }
}
