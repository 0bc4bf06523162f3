/*
 * What a KeyClassifiedAttribute marks as protected: object, property, link, value.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    public enum ProtectionCategory
    {
        Object,
        ObjectProperty,
        Link,
        Value
    }
}
