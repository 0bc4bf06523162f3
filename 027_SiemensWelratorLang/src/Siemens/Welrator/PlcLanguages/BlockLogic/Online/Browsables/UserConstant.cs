/*
 * Browsable for a constant tag that adds the constant's value and an icon to the base properties;
 * lookups go to the base table first, and the property list puts base names before these.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables
{
	internal sealed class UserConstant : TagTableContent
	{
		private readonly Dictionary<string, object> m_PropertyAdapterValues;

		public UserConstant(IBLTag onlineData) : base(onlineData)
		{
			// add properties from UI
			m_PropertyAdapterValues = new Dictionary<string, object>
			{
				{ "Siemens.Automation.DomainServices.IBLTag.Value", onlineData.Value ?? string.Empty},
				{ "Siemens.Automation.DomainServices.IBLTag.SmallFinalIcon", new ImageResource("Siemens.Automation.DomainServices.dll", GetBrowsableType().TypeName, "$this.Icon") }
			};
		}

		public override IBrowsableTypeInfo GetBrowsableType()
		{
			// Type info without a subtype, so GetBaseTypes of the result is empty.
			return new BrowsableInfo(typeof(ConstantTagData));
		}

		// interface implementation: IPropertyContainer

		#region IPropertyContainer Members

		public override IPropertyAdapter this[string propertyName]
		{
			get
			{
				var adapter = base[propertyName];
				if (adapter is null && m_PropertyAdapterValues.TryGetValue(propertyName, out var value))
				{
					adapter = new PropertyAdapter(this, propertyName, value);
				}

				return adapter;
			}
		}

		public override IList<string> Properties
		{
			get
			{
				List<string> propertyNames = new List<string>(base.Properties);
				propertyNames.AddRange(m_PropertyAdapterValues.Keys);
				return propertyNames;
			}
		}

		#endregion
	}
}
