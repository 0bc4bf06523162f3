/*
 * Keeps installed log modules keyed by Name, so at most one module exists for each name.
 */
using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.Log.Module
{
	internal class ModuleManager : IModuleManager
	{
		private readonly IDictionary<string, LogModule> m_Modules;

		public ModuleManager()
		{
			this.m_Modules = new Dictionary<string, LogModule>();
		}

		/// <summary>
		/// Installing a name already present replaces the module: the old entry is removed, and the
		/// call into Install then finds no key and adds the new module.
		/// </summary>
		public void Install(LogModule module)
		{
			if (this.m_Modules.ContainsKey(module.Name))
			{
				this.Uninstall(module.Name);
				this.Install(module);
				return;
			}
			this.m_Modules.Add(module.Name, module);
		}

		private void Uninstall(string moduleName)
		{
			if (this.m_Modules.ContainsKey(moduleName))
			{
				this.m_Modules.Remove(moduleName);
			}
		}
	}
}
