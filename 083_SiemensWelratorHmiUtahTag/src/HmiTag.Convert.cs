using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// The tag turns into another type (its CanConvertTo and ConvertTo), and shares its data type
    /// property with the structure entries; an array tag gives its array count to the array proxies.
    /// </summary>
    public partial class HmiTag : IHmiTypeConvertTo, IHmiTagPropsBase, IHmiArray
    {
    }
}
