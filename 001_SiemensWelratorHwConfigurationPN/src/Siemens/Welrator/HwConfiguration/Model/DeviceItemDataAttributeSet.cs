using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>
    /// The device item data of an object, as the object frame's model gives it: the object's own attributes of those
    /// names (the ones its configuration object reads and writes); a device item without them is of no kind, slot -1.
    /// Read and written by name it is the object's attributes themselves.
    /// </summary>
    internal sealed class DeviceItemDataAttributeSet : IDeviceItemData, IGenericAttributeSet
    {
        private readonly IGenericAttributeSet m_Attributes;

        internal DeviceItemDataAttributeSet(ICoreObject coreObject)
        {
            m_Attributes = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes), false);
            CoreObject = coreObject;
        }

        public ICoreObject CoreObject { get; }

        public string InvariantTypeName => Get<string>(nameof(InvariantTypeName), null);

        public long DeviceItemType => Get(nameof(DeviceItemType), 0L);

        public int PositionNumber => Get(nameof(PositionNumber), -1);

        public string OrderNumber => Get<string>(nameof(OrderNumber), null);

        public string FwVersion => Get<string>(nameof(FwVersion), null);

        public long DeviceItemFeatures => Get(nameof(DeviceItemFeatures), 0L);

        private T Get<T>(string name, T defaultValue)
        {
            object value = m_Attributes.GetAttribute(name);
            return value == null ? defaultValue : (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public object GetAttribute(string name) => m_Attributes.GetAttribute(name);

        public System.Collections.Generic.ICollection<string> Names => m_Attributes.Names;

        public System.Collections.Generic.ICollection<object> Values => m_Attributes.Values;

        public void SetAttribute(string name, object value) => m_Attributes.SetAttribute(name, value);

        public int AttributeCount => m_Attributes.AttributeCount;

        public IGenericAttributeSetEnumerator GetEnumerator() => m_Attributes.GetEnumerator();

        public void SetAttribute(int index, object value) => m_Attributes.SetAttribute(index, value);
    }
}
