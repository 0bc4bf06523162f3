/*
 * Placeholder row that the F-communication grid holds alongside the real communication rows. It
 * exposes only a Name property, served by an EmptyRowPropertyAdapter built on the safety view. It
 * reports no relations, base types or icon and raises no change events. It owns the adapter, which
 * Dispose releases.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Support;
using Siemens.Welrator.Safety.UI.Clipboard;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	internal class FCommunicationEmptyRowBrowsable : 
		IBrowsable,
		IServiceProvider,
		IPropertyContainer,
		IBrowsableTypeInfo,
		IDisposable
	{
		private const string TypeNameConstant = "FCommunicationEmptyRowBrowsable";
		private readonly EmptyRowPropertyAdapter m_NameAdapter;

		public IFCpu FCpu { get; }

		public FCommunicationEmptyRowBrowsable(FCommunicationBrowsingSupport browsingSupport)
		{
			if (browsingSupport == null)
			{
				throw new ArgumentNullException(nameof (browsingSupport));
			}
		    // The CPU is copied once here, so a later change to the CPU of the browsing support
		    // does not reach this row.
		    this.FCpu = browsingSupport.FCpu;
			m_NameAdapter = new EmptyRowPropertyAdapter(browsingSupport.SafetyView);
		}

		public bool IsLink
		{
			get
			{
				return false;
			}
		}

		public bool IsDeleted
		{
			get
			{
				return false;
			}
		}

		public bool SupportsMultiRelationQuery
		{
			get
			{
				return false;
			}
		}

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return (IBrowsableTypeInfo) this;
		}

		public IBrowsableCollection GetRelatedObjects(
			string[] relationNames,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			return (IBrowsableCollection) null;
		}

		public string TypeName
		{
			get
			{
				return "FCommunicationEmptyRowBrowsable";
			}
		}

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			return (IBrowsableTypeInfo[]) null;
		}

		public string GetNameOfNameAttribute()
		{
			return (string) null;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			return (MultiLanguageString) TypeNameConstant;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return (MultiLanguageString) TypeNameConstant;
		}

		public ImageResource GetIcon()
		{
			return (ImageResource) null;
		}

		/// <summary>
		/// Handlers are dropped when added, so subscribers get no change notification from this
		/// row.
		/// </summary>
		event EventHandler IPropertyContainer.ObjectChanged
		{
			add
			{
			}
			remove
			{
			}
		}

		public IList<string> Properties
		{
			get
			{
				// A new list is built on each get, so a caller that changes it does not affect the
				// row.
				return (IList<string>) new List<string>()
			{
				"Name"
			};
			}
		}

		public IPropertyAdapter this[string name]
		{
			get
			{
				// string.Equals compares ordinally and is case-sensitive, so only exactly "Name"
				// finds the adapter; any other name, including null, returns null.
				if (!"Name".Equals(name))
					return (IPropertyAdapter) null;
				return (IPropertyAdapter) this.m_NameAdapter;
			}
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof (IPropertyContainer) || serviceType == typeof (IBrowsable))
				return (object) this;
			if (!(serviceType == typeof (IClipboardSource)))
				return (object) null;
			// Each request for IClipboardSource creates a new SAEClipboardSource; any other
			// service type returns null.
			return (object) new SAEClipboardSource();
		}

		public void Dispose()
		{
			this.m_NameAdapter.Dispose();
		}
	}
}
