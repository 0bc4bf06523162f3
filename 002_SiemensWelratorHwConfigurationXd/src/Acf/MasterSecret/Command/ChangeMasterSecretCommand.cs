/*
 * Collects change-password requests as items and runs them together. CanExecute gates Execute.
 * Execute then hands each item's old and new password to a master secret manager built for that
 * module, and the command result is Failed if any item failed. Reset empties the list so the
 * command can be filled again, and each item writes its own script line through CreateMacro.
 */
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
    /// The common command that changes the password of the PLC master secret of CPU common modules: each item goes to
    /// the module's master secret manager with the old and the new password (a missing one is refused).
    /// </summary>
    internal class ChangeMasterSecretCommand : IChangeMasterSecretCommand
    {
        public string CommandId => "Hwcn.Common.ChangeMasterSecret";

        /// <summary>
        /// Filled through AddChangeMasterSecretCommandItem; CanExecute casts every entry to the
        /// private Item type, so an item of another type in this list would make the cast throw.
        /// </summary>
        public IList<IBaseCommandItem> Items { get; } = new List<IBaseCommandItem>();

        public void AddChangeMasterSecretCommandItem(ICoreObject cpuCommonModule, SecureString oldPassword, SecureString newPassword)
        {
            Items.Add(new Item(cpuCommonModule, oldPassword, newPassword));
        }

        /// <summary>Executable when there are items and each names a configuration object.</summary>
        public CommonCommandResult CanExecute()
        {
            return Items.Count > 0 && Items.Cast<Item>().All(item => item.ConfigObject != null) ? CommonCommandResult.Executable : CommonCommandResult.NotExecutable;
        }

        public CommonCommandResult Execute()
        {
            // Execute rechecks its own precondition, so an empty list or a module with no
            // configuration object returns NotExecutable before any manager is created.
            CommonCommandResult canExecute = CanExecute();
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }
            bool succeeded = true;
            foreach (Item item in Items)
            {
                IMasterSecretManager manager = ((IMasterSecretManagerFactory)new MasterSecretManagerFactory()).CreateMasterSecretManager(item.ConfigObject);
                // &= always evaluates the call, so a failing item does not stop the later ones:
                // with three items where the second fails, all three run and Execute returns
                // Failed.
                succeeded &= manager.ChangeMasterSecretPassword(item.OldPassword, item.NewPassword);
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

            internal Item(ICoreObject cpuCommonModule, SecureString oldPassword, SecureString newPassword)
            {
                m_CpuCommonModule = cpuCommonModule;
                OldPassword = oldPassword;
                NewPassword = newPassword;
            }

            /// <summary>
            /// Looked up again on every read rather than stored, and null when the module is null.
            /// </summary>
            internal IConfigObject ConfigObject => m_CpuCommonModule?.GetConfigObject();

            internal SecureString OldPassword { get; }

            internal SecureString NewPassword { get; }

            public void CreateMacro(int index, StreamWriter streamWriter)
            {
                // Writes only variable names, never the passwords: for index 2 the line reads
                // AddChangeMasterSecretCommandItem(cpuCommonModule2, oldPassword2, newPassword2).
                streamWriter.WriteLine("changeMasterSecretCommand.AddChangeMasterSecretCommandItem(cpuCommonModule{0}, oldPassword{0}, newPassword{0});", index);
            }
        }
    }
}
