/*
 * Keys used when exporting proxy data: substitute attribute names, object-reference names for
 * CPUs, CPs and their submodules with a count key for each, and a few flags and markers.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal static class IpiExportConstants
    {
        internal const string c_NameSubstitute = "NameSubstitute";

        internal const string c_SubtypeSubstitute = "SubtypeSubstitute";

        internal const string c_AuthorSubstitute = "AuthorSubstitute";

        internal const string c_FwVersionSubstitute = "FwVersionSubstitute";
        
        internal const string c_OrderNumberSubstitute = "OrderNumberSubstitute";

        internal const string c_ConnCapablePartnerSubstitute = "OrderNumberSubstitute";

        /// <summary>
        /// Object-reference names. Each one has a count key below; for example,
        /// c_ObjectReferenceDpSubModules pairs with c_NumberOfDpSubModules.
        /// </summary>
        internal const string c_ObjectReferenceCpu = "Cpu";

        internal const string c_ObjectReferenceCp = "Cp";

        internal const string c_ObjectReferenceMpiSubModules = "MPISubModule";

        internal const string c_ObjectReferenceDpSubModules = "DPSubModule";

        internal const string c_ObjectReferencePnioSubModules = "PnioSubModule";

        internal const string c_NumberOfDpSubModules = "NumberOfDpSubModules";

        internal const string c_NumberOfMpiSubModules = "NumberOfMpiSubModules";

        internal const string c_NumberOfPnioSubModules = "NumberOfPnioSubModules";

        internal const string c_NumberOfCpModules = "NumberOfCpModules";

        /// <summary>
        /// The value is NumberOfCpus, not NumberOfCpuModules as the constant's name reads.
        /// </summary>
        internal const string c_NumberOfCpuModules = "NumberOfCpus";

        /// <summary>
        /// CP kinds by network, counted by c_NumberOfDpCpModules and c_NumberOfPnioCpModules.
        /// </summary>
        internal const string c_ObjectReferenceDpCpModules = "DpCp";

        internal const string c_ObjectReferencePnioCpModules = "PnioCp";

        internal const string c_NumberOfDpCpModules = "NumberOfDpCpModules";

        internal const string c_NumberOfPnioCpModules = "NumberOfPnioCpModules";

        internal const string c_ClassicModule = "ClassicModule";

        internal const string c_ParentModuleName = "ParentModuleName";

        internal const string c_ObjectReferenceSubmodules = "Submodule";

        internal const string c_Mlfb = "Mlfb";

        /// <summary>
        /// The value keeps the c_ prefix of the constant's name.
        /// </summary>
        internal const string c_InvalidCpu = "c_InvalidCpu";

        internal const string c_IsBase64Supported = "IsBase64Supported";
    }
}
