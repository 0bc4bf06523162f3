using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Command
{
    /// <summary>
    /// The common command that turns the protection of the PLC configuration data by the master secret of CPU common
    /// modules on or off: each item goes to the module's master secret manager (with no password only the protection
    /// flag changes; with the master secret's password the manager resets the master secret).
    /// </summary>
    internal class ChangeProtectdranoTorSecretCommand : IChangeProtectdranoTorSecretCommand
    {
        public string CommandId => "Hwcn.Common.ChangeProtectPlcConfiguration";

        public IList<IBaseCommandItem> Items { get; } = new List<IBaseCommandItem>();

        public void AddAllowMasterSecretCommandItem(ICoreObject cpuCommonModule, SecureString oldPassword, bool protectPlcConfiguration)
        {
            Items.Add(new Item(cpuCommonModule, oldPassword, protectPlcConfiguration));
        }

        /// <summary>Executable when there are items and each names a configuration object.</summary>
        public CommonCommandResult CanExecute()
        {
            return Items.Count > 0 && Items.Cast<Item>().All(item => item.ConfigObject != null) ? CommonCommandResult.Executable : CommonCommandResult.NotExecutable;
        }

        public CommonCommandResult Execute()
        {
            CommonCommandResult canExecute = CanExecute();
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }
            bool succeeded = true;
            foreach (Item item in Items)
            {
                IMasterSecretManager manager = ((IMasterSecretManagerFactory)new MasterSecretManagerFactory()).CreateMasterSecretManager(item.ConfigObject);
                succeeded &= manager.SetAllowMasterSecretPassword(item.OldPassword, item.ProtectPlcConfiguration);
            }
            return succeeded ? CommonCommandResult.Executed : CommonCommandResult.Failed;
        }

        public void Reset()
        {
            Items.Clear();
        }

        private sealed class Item : IBaseCommandItem
        {
            private readonly ICoreObject m_CpuCommonModule;

            internal Item(ICoreObject cpuCommonModule, SecureString oldPassword, bool protectPlcConfiguration)
            {
                m_CpuCommonModule = cpuCommonModule;
                OldPassword = oldPassword;
                ProtectPlcConfiguration = protectPlcConfiguration;
            }

            internal IConfigObject ConfigObject => m_CpuCommonModule?.GetConfigObject();

            internal SecureString OldPassword { get; }

            internal bool ProtectPlcConfiguration { get; }

            public void CreateMacro(int index, StreamWriter streamWriter)
            {
                streamWriter.WriteLine("changeProtectPlcConfigurationCommand.AddAllowMasterSecretCommandItem(cpuCommonModule{0}, oldPassword{0}, {1});", index, ProtectPlcConfiguration ? "true" : "false");
            }
        }
    }
}
