using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.Interfaces.OnlineInterface;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.TiaPlcLanguages.OnlineSupport.Download;

namespace Siemens.Welrator.PlcLanguages.Online.RidService
{
	/// <summary>
	/// Defines the rid service.
	/// </summary>
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "APPROVED TIA V16")]
    public interface IRidService : IGlobalRidService
    {
        /// <summary>
        /// Gets the rid of the given block.
        /// </summary>
        /// <param name="coreObject">The block.</param>
        /// <returns>Block rid.</returns>
        OnlineRid GetBlockRid(ICoreObject coreObject);

        /// <summary>
        /// Gets the rid of the end source info.
        /// </summary>
        /// <param name="esSourceInfoShape">The es source info shape.</param>
        /// <returns>ES source info rid.</returns>
		OnlineRid GetEsInfoRid(EsSourceInfoShape esSourceInfoShape);

        /// <summary>
        /// Gets the rid of the object container changes.
        /// </summary>
        /// <returns>Object container changes rid.</returns>
		OnlineRid GetObjectContainerChangesRid();

        /// <summary>
        /// Gets the rid of the given online rows configured type.
        /// </summary>
        /// <param name="rid">The online row rid.</param>
        /// <returns>configured type.</returns>
        OnlineRid GetConfiguredTypeRid(OnlineRid rid);

        /// <summary>
        /// Gets the rid of the substitute code block for the first referenced data block (DB) of the specified code block.
        /// If the code block does not reference any data block, null is returned.
        /// </summary>
        /// <param name="coreObject">The block.</param>
        /// <param name="typeinfoModeTime">out parameter of current typemode.</param>
        /// <returns>Rid of the substitute code block.</returns>
        OnlineRid GetDbSubstituteRid(ICoreObject coreObject, out ulong typeinfoModeTime);

        /// <summary>
        /// Returns the block class stored for the given block rid, the reverse of the block-to-rid
        /// lookups above.
        /// </summary>
        BlockClass GetBlockTypeFromRid(OnlineRid blockRid);
    }

    /// <summary>
    /// Defines the rid service factory.
    /// </summary>
    [PublicUse]
    public interface IRidServiceFactory
    {
        /// <summary>
        /// Gets the rid service.
        /// </summary>
        /// <param name="featureSetProvider">The feature set provider for getting target specific features.</param>
        /// <returns>The rid service.</returns>
        [SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Rid", Justification = "Name is already used several times --> no refactoring possible.")]
        IRidService GetRidService(IFeatureSetProvider featureSetProvider);

        /// <summary>
        /// Gets the global rid service. 
        /// Returns the global rid service independently of the TIA version, 
        /// therefore not all methods of IRidService are allowed to be called.
        /// </summary>
        /// <returns>The global rid service</returns>
        IGlobalRidService GetGlobalRidService();
    }
}
