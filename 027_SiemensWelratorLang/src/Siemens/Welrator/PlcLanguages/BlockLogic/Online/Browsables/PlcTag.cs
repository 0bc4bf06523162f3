/*
 * Browsable for a non-constant PLC tag that extends the base name, data type and comment
 * properties with address, retain, HMI flags and an icon, all read from the tag when the object is
 * constructed.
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
	internal sealed class PlcTag : TagTableContent
	{
		private readonly Dictionary<string, object> m_PropertyAdapterValues;

		public PlcTag(IBLTag onlineData) : base(onlineData)
		{
			// add properties from UI
			m_PropertyAdapterValues = new Dictionary<string, object>
			{
				{ "Siemens.Automation.DomainServices.IBLTag.LogicalAddress", onlineData.LogicalAddress ?? string.Empty},
				{ "Siemens.Automation.DomainServices.IBLTag.IsRetained", onlineData.IsRetained},
				{ "Siemens.Automation.DomainServices.IBLTag.HmiStructureTypeRelevant", onlineData.HmiStructureTypeRelevant},
				{ "Siemens.Automation.DomainServices.IBLTag.HmiWriteable", !onlineData.HmiReadOnly && onlineData.HmiStructureTypeRelevant},
				{ "Siemens.Automation.DomainServices.IBLTag.HmiVisible", onlineData.HmiVisible },
				{ "Siemens.Automation.DomainServices.IBLTag.SmallFinalIcon", new ImageResource("Siemens.Automation.DomainServices.dll", GetBrowsableType().TypeName, "$this.Icon") }
			};
		}

		public override IBrowsableTypeInfo GetBrowsableType()
		{
			return new BrowsableInfo(typeof(EAMTZTagData));
		}

		public override IPropertyAdapter this[string propertyName]
		{
			get
			{
				// Base properties are looked up first, so this table is only consulted for names
				// the base does not know; unknown names return null.
				var adapter = base[propertyName];
				if (adapter is null)
				{
					if (m_PropertyAdapterValues.TryGetValue(propertyName, out var value))
					{
						adapter = new PropertyAdapter(this, propertyName, value);
					}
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
	}
}
