using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <summary>
    /// Interface to give compsite typeData objects (e.g. struct, array) access to the underlying ITypeData.External.
    /// Composite typates i.e. embed the underlying external type (a normal UDT, not a SystemType or an LibraryType).
    ///
    /// For structs and FbTypes, this is an UDT. For arrays it is an array of UDT.
    /// This interface is only implemented by these composite data objects, because they contain the external UDT.
    ///
    /// It is used to permit libraries, to modify the external type directly.
    ///
    /// See ITypeData for interface documentation.
    /// </summary>
    internal interface ITypeDataTarget
    {
        /// <summary>
        /// The embedded external UDT, or array of UDT, which libraries may modify directly.
        /// </summary>
        ICoreObject Target { get; }
    }
}
