/*
 * Declares the bookkeeping that ties cover schemas, cover instances, modules and channels to the
 * cover driver, on top of the shared driver blocks model. Most operations come in add and remove
 * pairs. Most remove calls take only the periphery module or cover channel, so that argument alone
 * has to identify the entry being removed. Schema creation and deletion are reported with the
 * schema and a cover CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks
{
    internal interface ICoverDriverBlocksModel : IDriverBlocksModelBase
    {
        /// <summary>
        /// Both add calls pair a periphery module with a driver function block, while their remove
        /// counterparts take the module alone.
        /// </summary>
        void CoverSchemaAddModuleUserRelevant(IFModule periphery, IFFunctionBlock driverFb);
        void CoverSchemaRemoveModuleUserRelevant(IFModule periphery);
        void CoverSchemaAddModuleShadow(IFModule periphery, IFFunctionBlock driverFb);
        void CoverSchemaRemoveModuleShadow(IFModule periphery);

        /// <summary>
        /// Takes the same module and instance data block pair as the two SetLink methods below, and
        /// its remove counterpart needs only the module.
        /// </summary>
        void CoverInstanceAddModuleShadowBiDirectional(IFModule periphery, IFInstanceDataBlock idb);
        void CoverInstanceRemoveModuleShadowBiDirectional(IFModule periphery);
        void SetLinkFromCoverShadowInstanceToModule(IFModule periphery, IFInstanceDataBlock idb);
        void SetLinkFromCoverInstanceToModule(IFModule periphery, IFInstanceDataBlock idb);

        /// <summary>
        /// CoverSchemaCreated and CoverSchemaDeleting take the same pair of arguments: the driver
        /// cover schema and a cover CPU.
        /// </summary>
        void CoverSchemaCreated(IDriverCoverSchema schema, ICoverFCpu coverCpu);
        void CoverSchemaDeleting(IDriverCoverSchema schema, ICoverFCpu coverCpu);
        void AddModuleToModuleDriverSchema(ICoverModule module, IModuleDriverSchema moduleSchema);
        void AddChannelToChannelDriverSchema(ICoverChannel channel, IChannelDriverSchema channelDriverSchema);
        /// <summary>
        /// Unlike the other remove calls, this one also takes the module driver schema, so the
        /// caller must still hold it at removal time.
        /// </summary>
        void RemoveModuleFromModuleDriverSchema(ICoverModule module, IModuleDriverSchema moduleSchema);
        void RemoveChannelFromChannelDriverSchema(ICoverChannel channel);
        void AddChannelToCoverInstance(ICoverChannel coverChannel, IDriverCoverInstance coverInstance);
        void RemoveChannelFromCoverInstance(ICoverChannel coverChannel);
        void AddChannelToQAnalogConvertSchema(ICoverChannel coverChannel, IQualifierConvertSchema qualifierConvertSchema);
    }
}
