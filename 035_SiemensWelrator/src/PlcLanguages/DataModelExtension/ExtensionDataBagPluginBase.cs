using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// The base of a plugin that reads and writes an extension data bag of an object: it keeps the bag; a derived plugin
	/// refreshes what it caches from the bag and follows the bag being removed and restored by undo.
	/// </summary>
	public abstract class ExtensionDataBagPluginBase : IExtensionDataBagPlugin
	{
		protected ExtensionDataBagPluginBase()
		{
		}

		protected ExtensionDataBagPluginBase(IExtensionDataBag dataBag)
		{
			DataBag = dataBag;
		}

		public IExtensionDataBag DataBag { get; }

		/// <summary>The plugin itself for the services it implements, else what its data bag serves.</summary>
		public virtual object GetService(Type serviceType)
		{
			if (serviceType != null && serviceType.IsInstanceOfType(this))
			{
				return this;
			}
			return DataBag?.GetService(serviceType);
		}

		protected virtual void RefreshCachedData()
		{
		}

		protected virtual void OnDeletedByUndo()
		{
		}

		protected virtual void OnCreatedByUndo()
		{
		}
	}
}
