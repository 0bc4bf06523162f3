using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Tia.KnowHow.CompilerGenerated;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// Registration happens in the static constructor, so it runs only once, and only when a member
    /// of this class is first accessed.
    /// </summary>
    public static class BlockIdentityConstants
    {
        /// <summary>
        /// Gets the block name identifier for the F_OPC_UA_Provider function block schema.
        /// </summary>
        public static BlockName FOpcUaProviderCoverSchema => BlockName.F_OPC_UA_PROVIDER;
        /// <summary>
        /// Gets the block name identifier for the F_OPC_UA_Provider function block instance.
        /// </summary>
        public static BlockName FOpcUaProviderCoverInstance => BlockName.F_OPC_UA_PROVIDER_INSTANCE;
        /// <summary>
        /// Gets the block name identifier for the F_OPC_UA_DiagnosticProvider function block schema.
        /// </summary>
        public static BlockName FOpcUaDiagnosticProviderCoverSchema => BlockName.F_OPC_UA_DIAGNOSTIC_PROVIDER;
        /// <summary>
        /// Gets the block group identifier for the F_OPC_UA_Provider function block.
        /// </summary>
        public static BlockGroup FOpcUaProviderCoverGroup => BlockGroup.FOpcUaProviderBlocks;
        /// <summary>
        /// Gets the block group identifier for the F_OPC_UA_DiagnosticProvider function block.
        /// </summary>
        public static BlockGroup FOpcUaDiagnosticProviderCoverGroup => BlockGroup.FOpcUaDiagnosticProviderBlocks;

        /// <summary>
        /// Gets the cover schema type for the F_OPC_UA_Provider function block.
        /// </summary>
        public static CoverSchemaType FOpcUaProviderCoverType => CoverSchemaType.FOPCUAProvider;
        /// <summary>
        /// Gets the cover schema type for the F_OPC_UA_DiagnosticProvider function block.
        /// </summary>
        public static CoverSchemaType FOpcUaDiagnosticProviderCoverType => CoverSchemaType.FOPCUADiagnosticProvider;



        /// <summary>
        /// Initializes static members of the <see cref="BlockIdentityConstants"/> class.
        /// </summary>
        static BlockIdentityConstants()
        {
            // The provider schema and its instance share one group, so both resolve to the
            // provider blocks as system covers.
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, FOpcUaProviderCoverGroup, FOpcUaProviderCoverSchema));
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, FOpcUaProviderCoverGroup, FOpcUaProviderCoverInstance));
            // The diagnostic provider registers only its schema name; its instance is covered by
            // the external identifier below.
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, FOpcUaDiagnosticProviderCoverGroup, FOpcUaDiagnosticProviderCoverSchema));

            // External cover identifiers are prefixes; the provider has no instance name here,
            // while the diagnostic provider names its instance block explicitly.
            BlockInterfaceMemberInformations.AddExternalCoverIdentifier("F_OPC_UA_PROVIDER_", null);
            BlockInterfaceMemberInformations.AddExternalCoverIdentifier("F_OPC_UA_DIAGNOSTIC_PROVIDER_", "F_OPC_UA_DIAGNOSTIC_PROVIDER_INSTANCE");
        }
    }
}
