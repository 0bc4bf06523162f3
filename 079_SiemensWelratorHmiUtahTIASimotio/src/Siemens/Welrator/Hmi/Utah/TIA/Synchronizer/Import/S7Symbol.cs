using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import
{
	/// <summary>
	/// A symbol of a controller object's name space, by its backslash path, under the HMI proxy of the
	/// controller; the root symbol makes the symbols below it. A symbol (not the root) becomes an HMI
	/// tag or symbol of its last path part's name in the adapter's folder.
	/// </summary>
	public class S7Symbol : IS7Symbol
	{
		private readonly IContext context;
		private readonly INsClient nsClient;
		private readonly bool isRoot;
		private readonly string path;
		private readonly IS7HmiProxy proxy;

		public S7Symbol(IContext context, INsClient nsClient, bool isRoot, string path, IS7HmiProxy proxy)
		{
			this.context = context;
			this.nsClient = nsClient;
			this.isRoot = isRoot;
			this.path = path ?? string.Empty;
			this.proxy = proxy;
		}

		/// <summary>The symbol of the path (from the name space's root); null for an empty path.</summary>
		public IS7Symbol CreateSymbol(string fullName)
		{
			return string.IsNullOrEmpty(fullName) ? null : new S7Symbol(this.context, this.nsClient, false, fullName, this.proxy);
		}

		public bool CanConvertTo(UITypeAdapter adapter, IList hmiTypes)
		{
			return !this.isRoot && adapter?.SelectedObject is IHmiObject && hmiTypes != null
				&& (hmiTypes.Contains(TypeResolver.Tag) || hmiTypes.Contains(TypeResolver.Symbol));
		}

		/// <summary>
		/// The HMI object of the type, named after the symbol, in the adapter's folder: made new, or
		/// (createNew false) the one of that name where there is one; empty where none can be made.
		/// </summary>
		public HmiObjectHandle ConvertTo(UITypeAdapter adapter, Type hmiType, bool createNew)
		{
			IHmiObject parent = adapter?.SelectedObject as IHmiObject;
			IManagerHost managerHost = this.context?.GetService(typeof(IManagerHost)) as IManagerHost;
			IHmiObjects manager = hmiType == null ? null : managerHost?[hmiType];
			if (this.isRoot || parent == null || manager == null)
			{
				return HmiObjectHandle.Empty;
			}
			string name = this.path.Substring(this.path.LastIndexOf('\\') + 1);
			if (!createNew)
			{
				IHmiObject existing = manager.GetHmiObject(parent.Handle, name);
				if (existing != null)
				{
					return existing.Handle;
				}
			}
			IHmiObject created = manager.CreateHmiObject(parent.Handle, name);
			return created == null ? HmiObjectHandle.Empty : created.Handle;
		}
	}
}
