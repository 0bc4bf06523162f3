using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// The tag turns into another type (its CanConvertTo and ConvertTo), and shares its data type
    /// property with the structure entries.
    /// </summary>
    public partial class HmiTag : IHmiTypeConvertTo, IHmiTagPropsBase
    {
    }
}
