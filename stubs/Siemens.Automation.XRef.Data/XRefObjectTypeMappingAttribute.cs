// Stands in for the host framework's Siemens.Automation.XRef.Data attribute XRefObjectTypeMapping: the kind of
// cross-reference object an extension class handles, named as a member of the extension's own enum of kinds.
using System;

namespace Siemens.Automation.XRef.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class XRefObjectTypeMappingAttribute : Attribute
    {
        public XRefObjectTypeMappingAttribute(string objectTypeName, Type objectTypeEnum)
        {
            XRefObjectTypeInfo = new XRefObjectTypeInfo((XRefObjectType)Convert.ToInt32(Enum.Parse(objectTypeEnum, objectTypeName)));
        }

        public XRefObjectTypeInfo XRefObjectTypeInfo { get; }
    }
}
