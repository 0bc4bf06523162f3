using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Hands out the XML-side header provider of a block entity: a new one on each call, empty, that is filled by the
    /// header values set on it (PlcEntityBlock.CreateInstance) or by its ReadDestinationData.
    /// </summary>
    internal sealed class PlcBlockHeaderProviderFactory : VelvoTroEntityProviderFactory
    {
        public static PlcBlockHeaderProviderFactory Instance { get; } = new PlcBlockHeaderProviderFactory();

        private PlcBlockHeaderProviderFactory()
        {
        }

        /// <summary>A header provider for an XML destination; null for any other kind of destination.</summary>
        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (destination is XElement || (destination == null && typeof(T) == typeof(XElement)))
            {
                return new PlcBlockHeaderProvider();
            }
            return null;
        }
    }

    /// <summary>
    /// The header of a block (its entity data) and its XML form at once: each header value that is set is one
    /// attribute of the Header element, named as the header property, in the invariant text the PLC content writes
    /// property values in (a time stamp round-trip, an id as its rid number); unset values are left out and read back
    /// as unset.
    /// </summary>
    internal sealed class PlcBlockHeaderProvider : VelvoTroBlockEntity, VelvoTroEntityProvider<XElement>
    {
        private const string HeaderId = "Header";

        private static readonly PropertyInfo[] s_HeaderProperties = typeof(VelvoTroBlockEntity)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(property => property.CanRead && property.CanWrite)
            .ToArray();

        public string ProviderId => HeaderId;

        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                throw new ArgumentNullException(nameof(destinationData));
            }

            foreach (PropertyInfo property in s_HeaderProperties)
            {
                object value = property.GetValue(this);
                object unset = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
                if (value != null && !value.Equals(unset))
                {
                    destinationData.SetAttributeValue(property.Name, ToText(value));
                }
            }
            return true;
        }

        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (destinationData == null)
            {
                return false;
            }

            foreach (PropertyInfo property in s_HeaderProperties)
            {
                string text = (string)destinationData.Attribute(property.Name);
                if (text != null)
                {
                    property.SetValue(this, FromText(text, property.PropertyType));
                }
            }
            return true;
        }

        private static string ToText(object value)
        {
            switch (value)
            {
                case DateTime dateTime:
                    return dateTime.ToString("o", CultureInfo.InvariantCulture);
                case EntityInstanceRid rid:
                    return rid.ToString();
                case IFormattable formattable when !(value is Enum):
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (typeof(EntityInstanceId).IsAssignableFrom(type))
            {
                return new EntityInstanceRid(uint.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture));
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Version))
            {
                return Version.Parse(text);
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
