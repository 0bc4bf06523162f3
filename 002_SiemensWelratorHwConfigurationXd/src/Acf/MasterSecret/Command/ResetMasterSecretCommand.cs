/*
 * Resets the master secret of a batch of CPU common modules. After CanExecute passes, Execute
 * builds a master secret manager for each item's configuration object and asks it to reset. The
 * per-item results are combined, so one failure makes the whole command Failed. Items carry only
 * the module, so no password is involved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Command
{
    /// <summary>
    /// The common command that removes the PLC master secret of CPU common modules: each item goes to the module's
    /// master secret manager, which resets the PLC configuration's master secret to the default one.
    /// </summary>
    internal class ResetMasterSecretCommand : IResetMasterSecretCommand
    {
        public string CommandId => "Hwcn.Common.ResetMasterSecret";

        public IList<IBaseCommandItem> Items { get; } = new List<IBaseCommandItem>();

        public void AddResetMasterSecretCommandItem(ICoreObject cpuCommonModule)
        {
            Items.Add(new Item(cpuCommonModule));
        }

        /// <summary>Executable when there are items and each names a configuration object.</summary>
        public CommonCommandResult CanExecute()
        {
            return Items.Count > 0 && Items.Cast<Item>().All(item => item.ConfigObject != null) ? CommonCommandResult.Executable : CommonCommandResult.NotExecutable;
        }

        public CommonCommandResult Execute()
        {
            // Rechecked here so that an empty list or a module without a configuration object
            // returns NotExecutable before any reset runs.
            CommonCommandResult canExecute = CanExecute();
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }
            bool succeeded = true;
            foreach (Item item in Items)
            {
                IMasterSecretManager manager = ((IMasterSecretManagerFactory)new MasterSecretManagerFactory()).CreateMasterSecretManager(item.ConfigObject);
                // &= evaluates every reset even after a failure: with items A and B where A fails,
                // B is still reset and the result is Failed.
                succeeded &= manager.ResetPlcConfiguratdranoTorSecretPassword();
            }
            return succeeded ? CommonCommandResult.Executed : CommonCommandResult.Failed;
        }

        public void Reset()
        {
            // Clears the queue so the command can be filled again.
            Items.Clear();
        }

        private sealed class Item : IBaseCommandItem
        {
            private readonly ICoreObject m_CpuCommonModule;

            internal Item(ICoreObject cpuCommonModule)
            {
                m_CpuCommonModule = cpuCommonModule;
            }

            /// <summary>
            /// Resolved from the core object on each read. It is null when no module was given, and
            /// CanExecute turns that into NotExecutable.
            /// </summary>
            internal IConfigObject ConfigObject => m_CpuCommonModule?.GetConfigObject();

            public void CreateMacro(int index, StreamWriter streamWriter)
            {
                streamWriter.WriteLine("resetMasterSecretCommand.AddResetMasterSecretCommandItem(cpuCommonModule{0});", index);
            }
        }
    }
}
