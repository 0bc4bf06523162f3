/*
 * Routes three command IDs for the DX address mapping grid. The delete key goes straight to the
 * controller's DeleteItems, while the add and remove commands carry their own client callback and
 * data in the command's Arguments. For those two, the target only unpacks the arguments and
 * invokes the callback, then turns the outcome into a CommandResult. The controller, passed in at
 * construction, is the only state. It is used to delete rows and to decide whether delete is
 * enabled.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

    /// <summary>
    /// The command target of the DX address mapping grid: the delete key deletes the rows selected (through the controller),
    /// and the controller's own commands add a transfer area or remove rows through the client callbacks they carry.
    /// </summary>
    internal class PnDxAddressMapGridCommandTarget : ICommandTarget
    {
        internal const string DeleteCommand = "Application.Delete";
        internal const string AddNewAddressMapItemCommand = "Hwcn.AddNewAddressMapItem";
        internal const string DeleteAddressMapItemCommand = "Hwcn.DeleteAddressMapItem";

        private readonly PnDxAddressMapController m_Controller;

        public PnDxAddressMapGridCommandTarget(PnDxAddressMapController controller)
        {
            m_Controller = controller;
        }

        public bool IsResponsible(ICommand command)
        {
            // A null command gives a null id, which matches none of the three, so the target is
            // not responsible.
            string id = command?.CommandID;
            return id == DeleteCommand || id == AddNewAddressMapItemCommand || id == DeleteAddressMapItemCommand;
        }

        public CommandResult Execute(ICommand command)
        {
            // A null command falls through to the default case and is reported as NotHandled.
            switch (command?.CommandID)
            {
                case DeleteCommand:
                    m_Controller.DeleteItems();
                    return new CommandResult(CommandReturnCodes.Success);

                case AddNewAddressMapItemCommand:
                    {
                        // A missing or wrongly typed callback gives null, so the result is Failure
                        // and nothing is called.
                        var callback = command.Arguments?["AddNewAddressMapItemClientCallback"] as AddNewAddressMapItemCallback;
                        // Thanks to the short-circuit, Arguments is indexed again only after the
                        // callback was found, so it is known to be non-null there. A
                        // positionNumber that is not a boxed int is passed as -1. The callback's
                        // boolean decides between Success and Failure.
                        bool added = callback != null && callback(
                            command.Arguments["typeString"] as string,
                            command.Arguments["transferAreaName"] as string,
                            command.Arguments["dxModuleOrRelationName"] as string,
                            command.Arguments["positionNumber"] is int position ? position : -1);
                        return new CommandResult(added ? CommandReturnCodes.Success : CommandReturnCodes.Failure);
                    }

                case DeleteAddressMapItemCommand:
                    {
                        var callback = command.Arguments?["RemoveAddressMapItemsClientCallback"] as RemoveAddressMapItemsCallback;
                        var items = command.Arguments?["Items"] as IList<IPnDxAddressMapItem>;
                        // The callback runs only when both the callback and the item list are
                        // present. It returns nothing, so any call counts as Success.
                        if (callback == null || items == null)
                        {
                            return new CommandResult(CommandReturnCodes.Failure);
                        }
                        callback(items);
                        return new CommandResult(CommandReturnCodes.Success);
                    }

                default:
                    return new CommandResult(CommandReturnCodes.NotHandled);
            }
        }

        /// <summary>Delete is offered while rows are selected; the controller's own commands always.</summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (!IsResponsible(command) || updateUI == null)
            {
                return false;
            }
            // For the two controller commands the first operand is true, so the grid's row count
            // is never queried. For Delete with zero rows, the command is disabled.
            updateUI.Enabled = command.CommandID != DeleteCommand || m_Controller.GetPnDxTableItemsOfGrid().Count > 0;
            return true;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command) => TargetUndoBehavior.Default;

        public string CreateMacro(ICommand command) => string.Empty;

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = null;
        }
    }
}
