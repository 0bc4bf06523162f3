using System;
using System.Collections;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// The tag turns into another type (e.g. a structure element into a tag of its own) through its
    /// core, and shares its data type property with the structure entries.
    /// </summary>
    public partial class HmiTag : IHmiTypeConvertTo, IHmiTagPropsBase
    {
        public bool CanConvertTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            return tagCore.CanConvertTo(destContext, applicableTypes);
        }

        public HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            return tagCore.ConvertTo(destContext, applicableTypes);
        }

        public HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType)
        {
            return tagCore.ConvertTo(destContext, destType);
        }
    }
}
