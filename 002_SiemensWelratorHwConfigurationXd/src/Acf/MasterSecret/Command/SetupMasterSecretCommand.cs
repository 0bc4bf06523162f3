/*
 * Queues two kinds of setup request for CPU common modules in one list and runs them in the order
 * they were added. The nullable ProtectAllPlcConfigurationData tells the kinds apart. When it has
 * a value, the item goes to a new master secret operation role together with the module's core
 * object. When it is null, the item goes to a master secret manager built from the module's
 * configuration object. The results of both kinds are folded into one, so any failure makes the
 * command Failed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Command
{
    /// <summary>
    /// The common command that sets up the PLC master secret of CPU common modules: a password item goes to the
    /// module's master secret manager (which refuses a missing password); an encrypt-all item writes the module's
    /// protection of all PLC configuration data through the master secret operation role.
    /// </summary>
    internal class SetupMasterSecretCommand : ISetupMasterSecretCommand
    {
        public string CommandId => "Hwcn.Common.SetupMasterSecret";

        public IList<IBaseCommandItem> Items { get; } = new List<IBaseCommandItem>();

        public void AddSetupMasterSecretCommandItem(ICoreObject cpuCommonModule, SecureString newPassword)
        {
            // A null protection flag marks this as a password item.
            Items.Add(new Item(cpuCommonModule, newPassword, null));
        }

        public void AddSetMasterSecreteEncryptAllCommandItem(ICoreObject cpuCommonModule, bool protectAllPlcConfigurationData)
        {
            // A null password marks this as an encrypt-all item; false is still a value, so it
            // turns protection off rather than making this a password item.
            Items.Add(new Item(cpuCommonModule, null, protectAllPlcConfigurationData));
        }

        /// <summary>Executable when there are items and each names a configuration object.</summary>
        public CommonCommandResult CanExecute()
        {
            return Items.Count > 0 && Items.Cast<Item>().All(item => item.ConfigObject != null) ? CommonCommandResult.Executable : CommonCommandResult.NotExecutable;
        }

        public CommonCommandResult Execute()
        {
            CommonCommandResult canExecute = CanExecute();
            // Encrypt-all items also need a configuration object to pass this check, although
            // their own call takes only the core object.
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }
            bool succeeded = true;
            foreach (Item item in Items)
            {
                if (item.ProtectAllPlcConfigurationData.HasValue)
                {
                    // The role gets the core object, not the configuration object, and continue
                    // keeps this item away from the manager below.
                    succeeded &= ((IMasterSecretOperationRole)new MasterSecretOperationRole()).SetProtectionOfAllConfiguration(item.ProtectAllPlcConfigurationData.Value, item.CpuCommonModule);
                    continue;
                }
                IMasterSecretManager manager = ((IMasterSecretManagerFactory)new MasterSecretManagerFactory()).CreateMasterSecretManager(item.ConfigObject);
                // &= still runs every remaining item after a failure, whichever kind it is.
                succeeded &= manager.SetMasterSecretPassword(item.NewPassword);
            }
            return succeeded ? CommonCommandResult.Executed : CommonCommandResult.Failed;
        }

        public void Reset()
        {
            Items.Clear();
        }

        private sealed class Item : IBaseCommandItem
        {
            internal Item(ICoreObject cpuCommonModule, SecureString newPassword, bool? protectAllPlcConfigurationData)
            {
                CpuCommonModule = cpuCommonModule;
                NewPassword = newPassword;
                ProtectAllPlcConfigurationData = protectAllPlcConfigurationData;
            }

            internal ICoreObject CpuCommonModule { get; }

            internal IConfigObject ConfigObject => CpuCommonModule?.GetConfigObject();

            internal SecureString NewPassword { get; }

            /// <summary>Set for an encrypt-all item, null for a password item.</summary>
            internal bool? ProtectAllPlcConfigurationData { get; }

            public void CreateMacro(int index, StreamWriter streamWriter)
            {
                // Mirrors the two Add methods so a replayed script rebuilds the same kind of item:
                // index 1 with true writes
                // AddSetMasterSecreteEncryptAllCommandItem(cpuCommonModule1, true);.
                if (ProtectAllPlcConfigurationData.HasValue)
                {
                    streamWriter.WriteLine("setupMasterSecretCommand.AddSetMasterSecreteEncryptAllCommandItem(cpuCommonModule{0}, {1});", index, ProtectAllPlcConfigurationData.Value ? "true" : "false");
                    return;
                }
                // The password is written as the variable name newPassword followed by the index,
                // not as its value.
                streamWriter.WriteLine("setupMasterSecretCommand.AddSetupMasterSecretCommandItem(cpuCommonModule{0}, newPassword{0});", index);
            }
        }
    }
}
