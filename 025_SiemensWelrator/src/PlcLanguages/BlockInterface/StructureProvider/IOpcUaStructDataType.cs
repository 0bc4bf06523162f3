using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
    /// <summary>
    /// Interface providing additional information about STRUCT and UDT
    /// </summary>
    public interface IOpcUaStructDataType : IStructDataType
    {
        /// <summary>
        /// Returns the name of this type if it was created in S7.
        /// E.g. a IEC_Timer in opc isn't different from a TON from Ge Library.
        /// </summary>
        string RealName { get; }

        /// <summary>
        /// If the type is derived from a system library type, e.g. in IEC an instance of TON is of type IEC_Timer.
        /// </summary>
        bool IsDerivedFromSystemLibraryType { get; }

        /// <summary>
        /// Returns the structure root if this type is a system library type.<br/>
        /// Subtypes of the system library type (e.g. the "PT" of a IEC_Timer) will have an unresolvable <see cref="IStructureRoot.TypeContext"/>.<br/> 
        /// (If we need an working TypeContext this root can be set)
        /// </summary>
        IStructureRoot SystemStructureRoot { get; }
    }
}
