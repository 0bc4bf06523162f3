/*
 * Shared base for the browsables of one tag: it holds the tag, answers service requests for it and
 * exposes a fixed set of read-only properties through property adapters. Property values are taken
 * from the tag once in the constructor, so later changes to the tag are not seen. Derived classes
 * add their own properties by consulting this base first and falling back to their own table.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables
{
	internal abstract class TagTableContent : IBrowsable, IServiceProvider, IPropertyContainer
	{
		private readonly IBLTag m_OnlineData;
		private readonly Dictionary<string, object> m_PropertyAdapterValues;

		protected TagTableContent(IBLTag onlineData)
		{
			m_OnlineData = onlineData;
			// add properties from UI
			m_PropertyAdapterValues = new Dictionary<string, object>
			{
				{ "Name", onlineData.Name ?? string.Empty},
				{ "Siemens.Automation.DomainServices.IBLTag.Name", onlineData.Name ?? string.Empty},
				{ "Siemens.Automation.DomainServices.IBLTag.DataTypeNameStructureRef", GetDataTypeDisplayName(onlineData)},
				{ "Siemens.Automation.DomainServices.IBLTag.Comment", onlineData.Comment ?? string.Empty}
			};
		}

		/// <summary>
		/// Example: a structured type MyType is shown as "MyType" in quotes, an elementary type
		/// such as Bool stays unquoted, and a missing name becomes empty.
		/// </summary>
		private static string GetDataTypeDisplayName(IBLTag onlineData)
		{
			var dataTypeName = onlineData.DataTypeName;

			if (dataTypeName == null)
				dataTypeName = string.Empty;
			else if (onlineData.IsStructured)
				dataTypeName = $"\"{dataTypeName}\"";
			return dataTypeName;
		}

		public abstract IBrowsableTypeInfo GetBrowsableType();

		protected IBLTag OnlineData => m_OnlineData;

		// interface implementation: IBrowsable

		#region IBrowsable Members

		public bool IsDeleted => false;

		public bool IsLink => false;

		public bool SupportsMultiRelationQuery => true;

		public virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter,
			IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return new BrowsableCollection();
		}

		/// <inheritdoc />
		public virtual object GetService(Type serviceType)
		{
			// The tag itself is returned for IBLTag; for IServiceProvider, IPropertyContainer and
			// IBrowsable the answer is this object, otherwise null.
			if (serviceType == typeof(IBLTag))
			{
				return m_OnlineData;
			}

			if (serviceType == typeof(IServiceProvider))
			{
				return this;
			}

			if (serviceType == typeof(IPropertyContainer))
			{
				return this;
			}

			if (serviceType == typeof(IBrowsable))
			{
				return this;
			}

			return null;
		}

		#endregion

		#region IPropertyContainer implementation

		public event EventHandler ObjectChanged;

		/// <inheritdoc />
		public virtual IPropertyAdapter this[string propertyName]
		{
			// Builds a new adapter on every access and returns null for names not in this table.
			get
			{
				IPropertyAdapter adapter = null;
				if (m_PropertyAdapterValues.TryGetValue(propertyName, out var value))
				{
					adapter = new PropertyAdapter(this, propertyName, value);
				}

				return adapter;
			}
		}

		/// <inheritdoc />
		public virtual IList<string> Properties => new List<string>(m_PropertyAdapterValues.Keys);

		#endregion
	}
}
