using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Printing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.HWCN;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// This is the BlockEditorFrame commands factory singleton.
    /// </summary>
    class CommandFactory : ICommandFactoryInternal
    {
        /// <summary>
        /// This static var holds the current instance of our CommandFactory singleton.
        /// </summary>
        private static CommandFactory s_Instance;

        /// <summary>
        /// This static readonly property returns the CommandFactory singleton instance.
        /// The FactoryProvider has 100% control of the BlockEditorFrame that the only command factory
        /// returned from our static Instance method is a BlockEditorFrameCommandFactory.
        /// In fact, it is always the same instance of a BlockEditorFrameCommandFactory.
        /// </summary>
        public static CommandFactory Instance
        {
            get
            {
                // Lazy creation without locking; two threads racing on the first access could each
                // create an instance.
                if (s_Instance == null)
                {
                    s_Instance = new CommandFactory();
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// Creates the block header change command.
        /// </summary>
        /// <param name="logic">The logic for this command target.</param>
        /// <returns>A CommandTarget instance.</returns>
        public ICommandTarget CreateBlockHeaderChangeCommand(IBlockEditorLogic logic)
        {
            return new BlockHeaderChange(logic);
        }

        /// <summary>
        /// Creates a CommandTarget for the "Zoom in" or "Zoom out" command from the Edit menu.
        /// </summary>
        /// <param name="logic">The logic object for this command.</param>
        /// <returns>A Siemens.Automation.CommonServices.CommandTarget object. In this
        ///          context, the factory returns a new instance of the ChangeScaleFactor class.</returns>
        public ICommandTarget CreateChangeScaleFactorCommand(IBlockEditorLogic logic)
        {
            return new ChangeScaleFactor(logic);
        }

        /// <summary>
        /// Method that provides the compile command.
        /// </summary>
        /// <param name="logic">The editor logic instance for the
        ///                                   Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.Compile command.</param>
        /// <returns>The CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.Compile command.</returns>
        public ICommandTarget CreateCompileCommand(IBlockEditorLogic logic)
        {
            return new Compile(logic);
        }

        /// <summary>
        /// Method that provides the DisplaySetting command.
        /// </summary>
        /// <param name="logic">The editor logic instance for the
        ///                                   Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.DisplaySettingChange command.</param>
        /// <returns>A CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.DisplaySettingChange command.</returns>
        public ICommandTarget CreateDisplaySettingChangeCommand(IBlockEditorLogic logic)
        {
            return new DisplaySettingChange(logic);
        }

        /// <summary>
        /// Method that provides the Download block command.
        /// </summary>
        /// <param name="logic">The editor logic instance for the
        ///                                   Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.Download command.</param>
        /// <returns>A CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.Download command.</returns>
        public ICommandTarget CreateDownloadCommand(IBlockEditorLogic logic)
        {
            return new Download(logic);
        }

        /// <summary>
        /// Method that provides the FavouritesInEditor Block command.
        /// </summary>
        /// <param name="logic">The editor logic instacne for the
        ///                                   Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.FavoritesInEditor command.</param>
        /// <returns>A CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.FavoritesInEditor command.</returns>
        public ICommandTarget CreateFavouritesInEditorCommand(IBlockEditorLogic logic)
        {
            return new FavouritesInEditor(logic);
        }

        /// <summary>
        /// Method that provides the Flush block command.
        /// </summary>
        /// <param name="logic">The editor logic instance for the Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.Flush
        /// command.</param>
        /// <returns>A CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.Flush command.</returns>
        public IFlush CreateFlushCommand(IBlockEditorLogic logic)
        {
            return new Flush(logic);
        }

        /// <summary>
        /// Method that provides the GotoDevice block command in the editor.
        /// </summary>
        /// <param name="requiredServices">Object with required services.</param>
        /// <returns>A CommandTarget instance which implements the command.</returns>
        public ICommandTarget CreateGotoDeviceCommand(GotoDevice.IRequiredServices requiredServices)
        {
            return new GotoDevice(requiredServices);
        }

        /// <summary>
        /// Method that provides the GotoDeviceCore block command in the editor.
        /// </summary>
        /// <param name="hwcnDeviceProvider">A <see cref="IHwcnDeviceProvider"/> that implements a IHwcnDeviceProvider.</param>
        /// <returns>A CommandTarget instance which implements the command.</returns>
        public ICommandTarget CreateGotoDeviceCoreCommand(IHwcnDeviceProvider hwcnDeviceProvider)
        {
            return new GotoDeviceCore(hwcnDeviceProvider);
        }

        /// <summary>
        /// Method that provides the ShowBlockProperties block command in the editor.
        /// </summary>
        /// <param name="logic">The editor logic instance for the
        ///                                   Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.ShowBlockProperties
        /// command.</param>
        /// <returns>A CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.ShowBlockProperties command.</returns>
        public ICommandTarget CreateShowBlockPropertiesCommand(IBlockEditorLogic logic)
        {
            return new ShowBlockProperties(logic);
        }

        /// <summary>
        /// Method that provides the GotoPrevNextNextUsage block command.
        /// </summary>
        /// <param name="logic">The editor logic instance for the
        ///                                   Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.GotoPrevNextNextUsage
        /// command.</param>
        /// <returns>A CommandTarget instance which implements the
        ///          Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.GotoPrevNextUsage command.</returns>
        public ICommandTarget CreateGotoPrevNextUsageCommand(IBlockEditorLogic logic)
        {
            return new GotoPrevNextUsage(logic);
        }

        /// <summary>
        /// The direction and execution type are passed through unchanged to the route command.
        /// </summary>
        public ICommandTarget CreateBookmarkRouteCommand(IBlockEditorLogic logic, RouteToNetworkCommand.RoutingDirection direction, RouteToNetworkCommand.ExecutionType type)
        {
            return new BookmarkRouteCommand(logic, direction, type);
        }

        public ICommandTarget CreateFoldingRouteCommand(IBlockEditorLogic logic, RouteToNetworkCommand.RoutingDirection direction, RouteToNetworkCommand.ExecutionType type)
        {
            return new FoldingRouteCommand(logic, direction, type);
        }

        public ICommandTarget CreateUndoableRouteCommand(IBlockEditorLogic logic)
        {
            return new UndoableRouteCommand(logic);
        }

        /// <summary>
        /// The command ID and cross-reference command ID are given by the caller, so one class
        /// serves several read/write navigation commands.
        /// </summary>
        public ICommandTarget CreateGotoRWAccess(IBlockEditorLogic logic, string commandId, string crossRefCommandId)
        {
            return new GoToRWAccess(logic, commandId, crossRefCommandId);
        }

        public ICommandTarget CreateCheckAndAdaptIdents(IBlockEditorLogic logic)
        {
            return new CheckAndAdaptIdents(logic);
        }

        /// <summary>
        /// Printing uses the PrintingPLBlock handler factory instead of a direct constructor; the
        /// prepare action is passed along.
        /// </summary>
        public ICommandTarget CreatePrintPLBlockCommand(IBlockEditorLogic logic, Action printprepareAction)
        {
            return PrintingPLBlock.CreateCommandHandler(logic, printprepareAction);
        }

        public ICommandTarget CreateShowPropertiesDialog(IBlockEditorLogic logic)
        {
            return new ShowPropertiesDialog(logic);
        }

        public ICommandTarget CreateShowTaskCard(IBlockEditorLogic logic)
        {
            return new ShowTaskcard(logic);
        }

        public ICommandTarget CreateCreateNewObject(IBlockEditorLogic logic)
        {
            return new CreateNewObject(logic);
        }

        public ICommandTarget CreateUpdateUIHelper(IBlockEditorLogic logic)
        {
            // Always created with false as its second argument.
            return new UpdateUIHelperCommand(logic, false);
        }

        public ICommandTarget CreateProgramStatus(IBlockEditorLogic logic)
        {
            return new ProgramStatus(logic);
        }
    }
}
