/*
 * Hosts the editor starter facade as a DLC and publishes the commands that open, edit and compare
 * blocks. Attach loads the command processor and the editor starter meta provider, builds the
 * facade, and only then creates the command targets, each of which receives that facade. The
 * IEditorStarter methods check that the DLC is attached and then forward to the same facade. The
 * nested OpenBlockCommandTarget resolves a block from a target plus type and number arguments,
 * preferring an offline block that has an online counterpart. It then either re-issues the request
 * as the edit command or opens an editor directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Targets;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal sealed class EditorStarterFacadeDlc : CommandTargetDlc, IEditorStarter, IServiceProvider
    {
        protected override void Attach()
        {
            base.Attach();
            var commandProcessor = LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);

            // The facade must exist before CreateCommands runs, because every command target
            // captures the field's current value. Swapping these two lines would hand the targets
            // null.
            m_EditorStarterFacade = new EditorStarterFacade(LoadByDlcId<IEditorStarterMetaProvider>(BlockEditorFrameDlcIds.EditorStarterMetaProvider), commandProcessor);
            CreateCommands(commandProcessor);
        }

        public override object GetService(Type serviceType)
        {
            // Access control mapping requests are answered by the command collection instead of
            // the base DLC.
            if (serviceType == typeof(IAcpMappingProvider))
            {
                return Commands.GetService(serviceType);
            }
            return base.GetService(serviceType);
        }

        OpenEditorResult IEditorStarter.OpenEditor(OpenEditorContext context)
        {
            EnsureIsAttached();
            return m_EditorStarterFacade.OpenEditor(context);
        }

        OpenCompareEditorResult IEditorStarter.OpenCompareEditor(OpenCompareEditorContext context)
        {
            EnsureIsAttached();
            return m_EditorStarterFacade.OpenCompareEditor(context);
        }

        private void CreateCommands(ICommandProcessor commandProcessor)
        {
            var viewWorkingContextProvider = new ViewWorkingContextProvider(commandProcessor);
            // The open-block command is registered only in the TIA environment, which is the only
            // case where the block service and the online service it needs are loaded.
            if (WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.TIA)
            {
                var blockService = LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
                var splOnlineServiceProvider = LoadByDlcId<IServiceProvider>(DlcIds.Iecpl.SplOnlineServiceProvider);
                // The online service is obtained from a service provider DLC rather than loaded
                // directly.
                var splOnlineService = (ISplOnlineService) splOnlineServiceProvider.GetService(typeof (ISplOnlineService));

                var openBlockCommand = new OpenBlockCommandTarget(m_EditorStarterFacade, splOnlineService, blockService, viewWorkingContextProvider, commandProcessor);
                Commands.Add(c_OpenBlockCommandID, openBlockCommand);
            }

            // The edit, FOB edit and search-hit navigation commands each get their own
            // EditCommandTarget instance, all sharing one facade and one view working context
            // provider.
            var editCommand = new EditCommandTarget(m_EditorStarterFacade, viewWorkingContextProvider);
            Commands.Add(c_EditCommandID, editCommand);
            var editFobCommand = new EditCommandTarget(m_EditorStarterFacade, viewWorkingContextProvider);
            Commands.Add(c_EditCommandFOB, editFobCommand);

            var navigateToSearchHitCommand = new EditCommandTarget(m_EditorStarterFacade, viewWorkingContextProvider);
            Commands.Add("IECPL.SearchReplace.NavigateToSearchHit", navigateToSearchHitCommand);

            var compareCommand = new CompareCommandTarget(m_EditorStarterFacade, viewWorkingContextProvider);
            Commands.Add(c_CompareCommandID, compareCommand);

            var replaceEditorViewCommand = new ReplaceEditorViewCommand(LoadByDlcId<IEditorRegistry>(BlockEditorFrameDlcIds.EditorRegistry));
            Commands.Add(c_ReplaceEditorViewCommandId, replaceEditorViewCommand);
        }

        private const string c_EditCommandID = "Application.EditObject";
        private const string c_CompareCommandID = "IECPL.BlockEditorFrame.Compare";
        private const string c_OpenBlockCommandID = "IECPL.BlockEditorFrame.OpenBlock";
        private const string c_ReplaceEditorViewCommandId = "IECPL.BlockEditorFrame.ReplaceEditorView";
        private const string c_EditCommandFOB = "S7FP.EditFOBObject";
        
        private IEditorStarter m_EditorStarterFacade;

        private class OpenBlockCommandTarget : CommandTargetBase
        {
            public OpenBlockCommandTarget(IEditorStarter editorStarter, ISplOnlineService onlineService, IBlockService blockService, IViewWorkingContextProvider viewWorkingContextProvider, ICommandProcessor commandProcessor)
            {
                m_EditorStarter = editorStarter;
                m_OnlineService = onlineService;
                m_BlockService = blockService;
                m_ViewWorkingContextProvider = viewWorkingContextProvider;
                m_CommandProcessor = commandProcessor;
                m_GenericBrowserIdResolver = new GenericBrowserIdResolver();
            }

            /// <summary>
            /// The command is always shown as enabled; whether a block can actually be found is
            /// only checked in Execute.
            /// </summary>
            public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
            {
                updateUI.Enabled = true;
                return true;
            }

            private ICoreObject FindBlockFromTarget(ICoreObject target, BlockClass type, int number)
            {
                // The offline lookup comes first. If blocks A and B are found and only B is an
                // offline block with an online counterpart, B is returned; if neither qualifies, A
                // is returned.
                var blocks = m_BlockService.FindBlockByAddress(target, type, number);
                if (blocks.Length > 0)
                {
                    return blocks.FirstOrDefault(block => !block.IsOnlineObject() && m_OnlineService.FindOnlineObject(block) != null) ?? blocks.FirstOrDefault();
                }

                // The online counterpart of the target is searched only when the target itself
                // holds no block at that address. Without an online target, the empty result stays
                // and null is returned.
                var onlineTarget = m_OnlineService.FindOnlineTarget(target);
                if (onlineTarget != null)
                {
                    blocks = m_BlockService.FindBlockByAddress(onlineTarget, type, number);
                }

                return blocks.FirstOrDefault();
            }

            public override CommandResult Execute(ICommand command)
            {
                if (command == null)
                {
                    throw new ArgumentNullException("command");
                }

                // The first command object must be the core object that carries the address. A
                // null entry rolls back, while an entry of another type throws on the cast.
                var fullAddressTarget = (ICoreObject)command.CommandObjects[0];
                if (fullAddressTarget == null)
                {
                    return ErrorRollback;
                }

                BlockClass blockType;
                int blockNumber;
                if (!TryGetBlockType(command, out blockType) || !TryGetBlockNumber(command, out blockNumber))
                {
                    return ErrorRollback;
                }

                // Blocks are looked up in the target of that object, not in the object itself.
                var addressTarget = fullAddressTarget.GetTarget();

                var block = FindBlockFromTarget(addressTarget, blockType, blockNumber);
                if (block != null)
                {
                    // When invoked as the open-block command, the request is rerouted to
                    // Application.EditObject with the found block as its object and the original
                    // arguments. The normal edit path then opens the block, and its command result
                    // is returned.
                    if (command.CommandID == c_OpenBlockCommandID)
                    {
                        // delegate command to normal edit method
                        var editCommand = m_CommandProcessor.CreateCommand(c_EditCommandID, new object[] { block }, command.Arguments, this);
                        m_CommandProcessor.Execute(editCommand);
                        
                        return editCommand.CommandResult;
                    }

                    // Otherwise the editor is opened directly. The trigger records the open-block
                    // command id, the address target, and the type and number as strings, for
                    // example Type "Udt" and Number "5".
                    var addressData = new Dictionary<string, string> { { "Type", blockType.ToString() }, { "Number", blockNumber.ToString() } };
                    var viewWorkingContext = m_ViewWorkingContextProvider.GetViewWorkingContext(block);
                    var editorTrigger = new CommandEditorTrigger(c_OpenBlockCommandID, new object[] { addressTarget }, addressData);

                    var context = new OpenEditorContext(block, viewWorkingContext, CreateArguments(command, block), editorTrigger);
                    // The result's conversion to bool decides success. A block that cannot be
                    // found and an editor that fails to open both end in ErrorRollback.
                    var success = (bool)m_EditorStarter.OpenEditor(context);
                    if (success)
                    {
                        return Handled;
                    }
                }
                return ErrorRollback;
            }

            private bool TryGetBlockType(ICommand command, out BlockClass blockType)
            {
                // Accepts either a boxed int, which is cast to the enum, or a string read by
                // Enum.TryParse, which takes case-sensitive member names as well as numeric
                // strings. Anything else, including null, yields Unknown and false.
                var blockTypeArgument = command.Arguments["Type"];
                if (blockTypeArgument is int)
                {
                    blockType = (BlockClass)blockTypeArgument;
                    return true;
                }

                var blockTypeString = blockTypeArgument as string;
                if (blockTypeString != null &&
                    Enum.TryParse(blockTypeString, out blockType))
                {
                    return true;
                }

                blockType = BlockClass.Unknown;
                return false;
            }

            private bool TryGetBlockNumber(ICommand command, out int blockNumber)
            {
                // Accepts either a boxed int or a string that int.TryParse can read, such as "17",
                // which gives 17. Otherwise the number is set to -1 and false is returned.
                var blockNumberArgument = command.Arguments["Number"];
                if (blockNumberArgument is int)
                {
                    blockNumber = (int)blockNumberArgument;
                    return true;
                }

                var blockNumberString = blockNumberArgument as string;
                if (blockNumberString != null &&
                    int.TryParse(blockNumberString, out blockNumber))
                {
                    return true;
                }

                blockNumber = -1;
                return false;
            }

            private NameObjectCollection CreateArguments(ICommand command, ICoreObject block)
            {
                var arguments = new NameObjectCollection();

                // SAC is copied only when present, and it must already be a boxed int, because the
                // cast here throws for a string.
                if (command.Arguments["SAC"] != null)
                {
                    arguments.Add("SAC", (int)command.Arguments["SAC"]);
                }

                // A browser id supplied by the caller takes precedence. Without one, the id is
                // resolved from the scope of the found block, so this argument is always added.
                if (command.Arguments["GenericBrowser.ID"] != null)
                {
                    arguments.Add(
                        "GenericBrowser.ID",
                        command.Arguments["GenericBrowser.ID"]);
                }
                else
                {
                    var scopeBrowserId = m_GenericBrowserIdResolver.GetFromScopeOfBlock(block);
                    arguments.Add(
                        "GenericBrowser.ID",
                        scopeBrowserId);
                }

                // Root objects are passed through unchanged, and only when present.
                if (command.Arguments["GenericBrowser.RootObjects"] != null)
                {
                    arguments.Add(
                        "GenericBrowser.RootObjects",
                        command.Arguments["GenericBrowser.RootObjects"]);
                }

                return arguments;
            }

            private readonly IEditorStarter m_EditorStarter;
            private readonly IBlockService m_BlockService;
            private readonly ISplOnlineService m_OnlineService;
            private readonly IViewWorkingContextProvider m_ViewWorkingContextProvider;
            private readonly ICommandProcessor m_CommandProcessor;
            private readonly GenericBrowserIdResolver m_GenericBrowserIdResolver;
        }
    }
}
