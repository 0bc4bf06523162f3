/*
 * Block sections, with None first and therefore the default value.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
    internal enum BlockSection
    {
        None,
        Organization,
        Function,
        Data
    }
}
