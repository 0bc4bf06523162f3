/*
 * Reads master secret properties for a batch of CPU common modules. Each added item is handed back
 * to the caller, and Execute fills its Properties with the adapters that a newly built master
 * secret manager creates for that module. The caller then reads the adapters from the item it
 * holds. Execute has no failure path of its own and returns Executed once CanExecute passes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Command
{
    /// <summary>
    /// The common command that reads the master secret properties of CPU common modules: each item gets the property
    /// adapters the module's master secret manager makes.
    /// </summary>
    internal class GetMasterSecretPropertiesCommand : IGetMasterSecretPropertiesCommand
    {
        public string CommandId => "Hwcn.Common.GetMasterSecretProperties";

        public IList<IBaseCommandItem> Items { get; } = new List<IBaseCommandItem>();

        public IGetMasterSecretPropertiesCommandItem AddGetMasterSecretCommandItem(ICoreObject cpuCommonModule)
        {
            var item = new Item(cpuCommonModule);
            Items.Add(item);
            // The returned item is the caller's handle to the result; its Properties stays null
            // until Execute runs.
            return item;
        }

        /// <summary>Executable when there are items and each names a configuration object.</summary>
        public CommonCommandResult CanExecute()
        {
            return Items.Count > 0 && Items.Cast<Item>().All(item => item.ConfigObject != null) ? CommonCommandResult.Executable : CommonCommandResult.NotExecutable;
        }

        public CommonCommandResult Execute()
        {
            // An empty list or an item whose module has no configuration object stops here with
            // NotExecutable, and no item's Properties is touched.
            CommonCommandResult canExecute = CanExecute();
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }
            foreach (Item item in Items)
            {
                IMasterSecretManager manager = ((IMasterSecretManagerFactory)new MasterSecretManagerFactory()).CreateMasterSecretManager(item.ConfigObject);
                // Overwrites the adapters of an earlier run, so calling Execute twice leaves only
                // the second set on each item.
                item.Properties = manager.CreatePropertyAdapters();
            }
            return CommonCommandResult.Executed;
        }

        public void Reset()
        {
            // Removes the items from the command only; an item the caller still holds keeps its
            // Properties.
            Items.Clear();
        }

        private sealed class Item : IGetMasterSecretPropertiesCommandItem
        {
            private readonly ICoreObject m_CpuCommonModule;

            internal Item(ICoreObject cpuCommonModule)
            {
                m_CpuCommonModule = cpuCommonModule;
            }

            internal IConfigObject ConfigObject => m_CpuCommonModule?.GetConfigObject();

            public IDictionary<string, IPropertyAdapter> Properties { get; set; }

            public void CreateMacro(int index, StreamWriter streamWriter)
            {
                // For index 0 this writes AddGetMasterSecretCommandItem(cpuCommonModule0);.
                streamWriter.WriteLine("getMasterSecretPropertiesCommand.AddGetMasterSecretCommandItem(cpuCommonModule{0});", index);
            }
        }
    }
}
