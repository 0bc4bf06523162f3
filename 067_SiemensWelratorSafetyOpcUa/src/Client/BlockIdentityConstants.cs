using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The block identities of the consumer's blocks (the server's BlockIdentityConstants holds the provider's).
    /// Registration happens in the static constructor, so it runs once, when a member is first used.
    /// </summary>
    public static class BlockIdentityConstants
    {
        /// <summary>
        /// The block name of the consumer's request cover instance (the request instance DB is created with it).
        /// </summary>
        public static BlockName FOpcUaConsumerRequestCoverInstance => BlockName.OPC_CONSUMER_REQUEST_DB;

        /// <summary>
        /// The block name of the consumer's response cover instance (the response instance DB is created with it).
        /// </summary>
        public static BlockName FOpcUaConsumerResponseCoverInstance => BlockName.OPC_CONSUMER_DATABLOCK;

        /// <summary>
        /// The identity registered for a block name; a name without one throws ArgumentException.
        /// </summary>
        public static FBlockIdentity GetIdentityByName(BlockName blockName)
        {
            return BlockNameIdentityMap.GetIdentity(blockName);
        }

        static BlockIdentityConstants()
        {
            // The consumer's request and response cover schemas and their instance DBs are system covers of the OPC group.
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, BlockGroup.Opc, BlockName.COVER_4x00));
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, BlockGroup.Opc, BlockName.F_OPC_UA_CONSUMER_RESPONSE));
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, BlockGroup.Opc, FOpcUaConsumerRequestCoverInstance));
            BlockNameIdentityMap.AddIdentity(new FBlockIdentity(BlockMainRole.Cover, BlockOrigin.System, BlockGroup.Opc, FOpcUaConsumerResponseCoverInstance));
        }
    }
}
