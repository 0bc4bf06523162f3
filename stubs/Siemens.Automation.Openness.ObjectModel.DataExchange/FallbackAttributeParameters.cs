// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.DataExchange.FallbackAttributeParameters:
// one attribute a fallback attributes provider offers: its name and type, who may read and write it, and how
// its value is got and set through the property adapter that stands for it.
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public class FallbackAttributeParameters
    {
        public FallbackAttributeParameters(string name, Type type, PublicationLevel readLevel, PublicationLevel writeLevel,
            DataExchangeAttributeAccess access, bool isExportable, Func<IPropertyAdapter, object> getter, Action<IPropertyAdapter, object> setter, AttributeLocation location)
        {
            Name = name;
            Type = type;
            ReadLevel = readLevel;
            WriteLevel = writeLevel;
            Access = access;
            IsExportable = isExportable;
            Getter = getter;
            Setter = setter;
            Location = location;
        }

        public string Name { get; }
        public Type Type { get; }
        public PublicationLevel ReadLevel { get; }
        public PublicationLevel WriteLevel { get; }
        public DataExchangeAttributeAccess Access { get; }
        public bool IsExportable { get; }
        public Func<IPropertyAdapter, object> Getter { get; }
        public Action<IPropertyAdapter, object> Setter { get; }
        public AttributeLocation Location { get; }
    }
}
