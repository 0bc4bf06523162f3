namespace Siemens.Welrator.Lang.Make.DOL.Logging
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// Class for a navigator to a given block.
    /// </summary>
    internal class SelectBlockInPnvLocationNavigator : BlockLocationNavigator
    {
        #region public methods
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectBlockInPnvLocationNavigator"/> class.
        /// </summary>
        /// <param name="block">The block to be navigated.</param>
        /// <param name="location">The location text with a clickable link
        /// If not specified a default text will be used that consists of block name and type.</param>
        public SelectBlockInPnvLocationNavigator(PlcLanguages.BlockLogic.IIECPLObject block, string location = null)
            : base(block, (MultiLanguageString)location)
        {
        }
        #endregion

        #region protected methods


        /// <summary>
        /// Creates the command that handles the navigation in PNV.
        /// </summary>
        /// <param name="cmdProcessor"></param>
        /// <returns>The command</returns>
        protected override ICommand CreateGotoCommand(ICommandProcessor cmdProcessor)
        {
            // Selects the block in the project navigator instead of opening it in an editor,
            // expanding the tree to show it.
            return this.Block == null ? null : cmdProcessor
                .CreateCommand(
                    "Application.GotoNavigation",
                    new[] { this.Block.CoreObject },
                    new NameObjectCollection(2){ ["GenericBrowser.ID"] = "ProjectNavigator", ["Expand"] = "true" });
        }
        #endregion

    }
}
