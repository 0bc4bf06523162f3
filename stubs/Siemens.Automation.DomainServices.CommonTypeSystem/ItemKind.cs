// Stands in for the host framework's Siemens.Automation.DomainServices.CommonTypeSystem enum ItemKind: the kind of
// an item of the common type system (as the structure items' attribute set states it), with the members the PLC
// languages name.
namespace Siemens.Automation.DomainServices.CommonTypeSystem
{
    public enum ItemKind
    {
        Constant,
        ConstantStructure,
        GenericStructItem
    }
}
