// Stands in for the host framework's Siemens.Automation.DomainModel enum UnitElementAccess, as the PLC languages name it.
// Callers use it as an enum (switch cases, comparisons, default parameter values); the members are the names they use.
namespace Siemens.Automation.DomainModel
{
    public enum UnitElementAccess
    {
        None = 0,
        Undefined = None,
        Unknown = None,
        Default,
        DefaultAccess,
        FromCode,
        CurrentUnit,
        Public,
        PublicAndEditable,
        Published,
        Unpublished,
        PUBLIC_ACCESS,
        PRIVATE_ACCESS,
        Private,
        Local,
        Shared,
        NotShared,
        ReadOnly,
        ReadWrite,
        ReadAccess,
        NoReadAccess,
        Write,
        AccessibleFromOtherUnits,
        AccessibleFromOwningUnitOnly,
        PublishUnitItem,
        DoNotPublishUnitItem,
        ExportUse
    }
}
