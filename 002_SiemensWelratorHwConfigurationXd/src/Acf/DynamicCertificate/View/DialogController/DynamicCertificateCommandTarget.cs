/*
 * Handles the grid commands for OPC UA clients. Add picks an id one above the highest group id
 * among the current client rows, names the new client after it, and creates it through the clients
 * manager. Delete takes the OPC UA client rows among the command objects, reads each row's folder
 * GUID, and deletes through the manager. The command is handled only while a manager exists, and
 * its UI is enabled only while the grid is enabled too.
 */
using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController
{
    /// <summary>
    /// Carries out the commands of the dynamic certificate grid: "AddNewOpcUAClient" adds an OPC UA client with the
    /// next free id (one above the highest), "Common.Delete" deletes the OPC UA client rows among the command's objects.
    /// </summary>
    internal class DynamicCertificateCommandTarget : ICommandTarget
    {
        private const string c_AddNewOpcUaClient = "AddNewOpcUAClient";
        private const string c_Delete = "Common.Delete";
        /// <summary>
        /// Property names read from each client row: the group id feeds the id search, and the
        /// folder GUID identifies what to delete.
        /// </summary>
        private const string c_GroupId = "DynamicConfigurationGroupId";
        private const string c_FolderGuid = "DynamicConfigurationFolderGuId";

        private readonly Grid m_Grid;
        private readonly IBrowsable m_OpcUaClientsParent;
        private readonly IConfigObject m_ConfigObject;
        private readonly IOpcUaClientsManager m_OpcUaClientsManager;
        private readonly ICertificateUsageViewModel m_ViewModel;

        internal DynamicCertificateCommandTarget(Grid grid, IBrowsable opcUaClientsParent, IConfigObject configObject,
            IOpcUaClientsManager opcUaClientsManager, ICertificateUsageViewModel viewModel)
        {
            m_Grid = grid;
            m_OpcUaClientsParent = opcUaClientsParent;
            m_ConfigObject = configObject;
            m_OpcUaClientsManager = opcUaClientsManager;
            m_ViewModel = viewModel;
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            // Without a manager, neither command is taken, so Execute is not expected to see a
            // null manager.
            return command != null && m_OpcUaClientsManager != null && (command.CommandID == c_AddNewOpcUaClient || command.CommandID == c_Delete);
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            bool done = false;
            if (command?.CommandID == c_AddNewOpcUaClient)
            {
                int id = NextFreeId();
                // For example, with id 6 the name is "OpcUaClient_6". The invariant culture keeps
                // the digits independent of the user's locale.
                done = m_OpcUaClientsManager.CreateOpcUaClient(id, "OpcUaClient_" + id.ToString(CultureInfo.InvariantCulture)) != null;
            }
            else if (command?.CommandID == c_Delete && command.CommandObjects != null)
            {
                // Only OpcUaClientBrowsable rows are deleted, so other selected objects are
                // ignored. The list is copied before the loop because deleting changes the
                // containers.
                foreach (IPropertyContainer client in command.CommandObjects.OfType<OpcUaClientBrowsable>().Cast<IPropertyContainer>().ToList())
                {
                    if (client[c_FolderGuid]?.PropertyValue is Guid folderGuid)
                    {
                        // The |= always evaluates the right side, so every row is tried, and the
                        // command counts as done if any deletion succeeded.
                        done |= m_OpcUaClientsManager.DeleteOpcUaClient(folderGuid);
                    }
                }
            }
            // When nothing was added or deleted, the result is NotHandled, with ReturnValue false.
            return new CommandResult(done ? CommandReturnCodes.Ok : CommandReturnCodes.NotHandled) { ReturnValue = done };
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // Responsibility is checked first, so a disabled or missing grid only affects commands
            // this target would handle.
            return ((ICommandTarget)this).IsResponsible(command) && m_Grid != null && m_Grid.Enabled;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Default;
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Any command other than delete gets the add description.
            string resourceId = command?.CommandID == c_Delete ? nameof(DynamicCertificateResources.DeleteOpcUaClient) : nameof(DynamicCertificateResources.AddNewOpcUAClient);
            simpleDescription = new MultiLanguageString(resourceId, typeof(DynamicCertificateResources));
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
        }

        private int NextFreeId()
        {
            int highest = 0;
            foreach (IPropertyContainer client in m_OpcUaClientsManager.OpcUaClientBrowsableCollection.OfType<IPropertyContainer>())
            {
                // Rows without a group id count as 0, so with no clients the result is 1. For
                // group ids 1, 2 and 5, highest becomes 5 and the next id is 6.
                highest = Math.Max(highest, Convert.ToInt32(client[c_GroupId]?.PropertyValue ?? 0, CultureInfo.InvariantCulture));
            }
            return highest + 1;
        }
    }
}
