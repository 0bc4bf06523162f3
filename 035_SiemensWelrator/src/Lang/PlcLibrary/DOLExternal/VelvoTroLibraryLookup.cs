using System.Runtime.CompilerServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

[assembly: InternalsVisibleTo("Siemens.Simatic.Lang.PlcLibrary.Meta")]
[assembly: InternalsVisibleTo("Siemens.Simatic.Lang.PlcLibrary.Meta.Lightweight")]
[assembly: InternalsVisibleTo("Siemens.Simatic.Lang.PlcLibrary.Engineering")]
[assembly: InternalsVisibleTo("Siemens.Simatic.Lang.PlcLibrary.Instructions")]
[assembly: InternalsVisibleTo("Siemens.Simatic.Lang.PlcLibrary.IecInstructions")]
namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Internal lookup, visible only to the assemblies listed in the InternalsVisibleTo attributes
    /// above; renaming any of those assemblies cuts it off from this interface. Every overload
    /// returns an element or null when nothing matches, so callers must check for null. The
    /// overloads differ only in the key they search by: type name plus version, version id, type
    /// id, address, classic header, organization block or library object. Only the first three take
    /// a recursive concrete part, and the last two take no lookup context at all.
    /// </summary>
    internal interface VelvoTroLibraryLookup
    {
        /// <summary>
        /// Find the plc library element concrete part given by name and version or null if not found.
        /// </summary>
        /// <param name="forConcretePart">Concrete part, or sequence etc, used for recursive definitions...</param>
        /// <param name="context"> An optional context for the search</param>
        /// <param name="typeName">The name of the library element .e.g. TCON_DYN_2_COM_01.1</param>
        /// <param name="version">The version of the library</param>
        /// <returns>null if not found else the library element</returns>
        VelvoTroLibElement Find(
            LookupCriteria forConcretePart,
            LookupContext context,
            string typeName,
            LibElementVersion version
            );

        /// <summary>
        /// Find the plc library element concrete part given by name and version or null if not found.
        /// </summary>
        /// <param name="forConcretePart">Concrete part, or sequence etc, used for recursive definitions...</param>
        /// <param name="context"> An optional context for the search</param>
        /// <param name="versionId"> The id of the Library element</param>
        /// <returns>null if not found else the library element</returns>
        VelvoTroLibElement Find(
            LookupCriteria forConcretePart, 
            LookupContext context, 
            PlcLibElementVersionId versionId);

        /// <summary>
        /// Find the plc library element concrete part given by name and version or null if not found.
        /// </summary>
        /// <param name="forConcretePart">Concrete part, or sequence etc, used for recursive definitions...</param>
        /// <param name="context"> An optional context for the search</param>
        /// <param name="typeId"> Needed for Upgrade and Tracking</param>
        /// <returns>null if not found else the library element</returns>
        VelvoTroLibElement Find(
            LookupCriteria forConcretePart,
            LookupContext context,
            PlcLibElementTypeId typeId);

        /// <summary>
        /// Find a library element by address
        /// </summary>
        VelvoTroLibElement Find(LookupByAddress criteria, LookupContext context);

        /// <summary>
        /// Find a library element by classic header
        /// </summary>
        VelvoTroLibElement Find(LookupByClassicHeader criteria, LookupContext context);

        /// <summary>
        /// Find a library organization block
        /// </summary>
        VelvoTroLibElement Find(LookupOrganizationBlock criteria);

        /// <summary>
        /// Return a element for the given library object
        /// </summary>
        VelvoTroLibElement Find(LookupByLibObject criteria);
    }
}
