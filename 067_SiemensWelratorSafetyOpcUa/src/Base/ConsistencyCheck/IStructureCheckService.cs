using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    /// <summary>
    /// Check if an udt meets the requirements of the OPC UA structure we will encounter.
    /// It has no dependency to the CPU.
    /// </summary>
    public interface IStructureCheckService
    {
        /// <summary>
        /// Checks if the <see cref="IUdt"/> is a valid UDT for a signal.
        /// </summary>
        /// <param name="udt">The target UDT.</param>
        /// <returns>True if the UDT is valid for signal, otherwise false.</returns>
        bool IsUdtValidAsInputSignals(IUdt udt);

        /// <summary>
        /// Checks if the <see cref="IUdt"/> is an output signals UDT.
        /// </summary>
        /// <param name="udt">The target UDT.</param>
        /// <returns>True if the UDT is an output signals UDT, otherwise false.</returns>
        bool IsUdtValidAsOutputSignals(IUdt udt);

        /// <summary>
        /// There are three forms of each check: UDT against a structure, UDT alone, and structure
        /// alone. The form that is called decides what is compared.
        /// </summary>
        bool IsValidAsSafetyData(IUdt udt, OpcUaStructuredDataType structuredType);

        bool IsValidAsNonSafetyData(IUdt udt, OpcUaStructuredDataType structuredType);

        /// <summary>
        /// Checks only the UDT, with no OPC UA structure to compare against.
        /// </summary>
        bool IsValidAsSafetyData(IUdt udt);

        bool IsValidAsNonSafetyData(IUdt udt);

        /// <summary>
        /// Checks only the OPC UA structure, without any UDT.
        /// </summary>
        bool IsValidAsSafetyData(OpcUaStructuredDataType structuredType);

        bool IsValidAsNonSafetyData(OpcUaStructuredDataType structuredType);

        /// <summary>
        /// Returns true if the <see cref="IFDataMember"/> actually exists in the <see cref="IFCpu"/> structure.
        /// Further checks of the property sub-tree can be wrong, and will result in an error state.
        /// </summary>
        /// <param name="dataMember">The target <see cref="IFDataMember"/>.</param>
        /// <returns>True if the <see cref="IFDataMember"/> exists in the <see cref="IFCpu"/> structure, otherwise false.</returns>
        bool IsValidAsProviderIdMapping(IFDataMember dataMember);

        /// <summary>
        /// Returns true if the <see cref="IFDataMember"/> actually exists in the <see cref="IFCpu"/> structure.
        /// Further checks of the property sub-tree can be wrong, and will result in an error state.
        /// </summary>
        /// <param name="dataMember">The target <see cref="IFDataMember"/>.</param>
        /// <returns>True if the <see cref="IFDataMember"/> exists in the <see cref="IFCpu"/> structure, otherwise false.</returns>
        bool IsValidAsBaseIdMapping(IFDataMember dataMember);
    }
}
