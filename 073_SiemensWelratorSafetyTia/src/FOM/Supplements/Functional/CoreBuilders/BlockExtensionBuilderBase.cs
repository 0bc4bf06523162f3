/*
 * Shared base for the block-extension builders: it unpacks the dependency bundle into protected
 * properties and turns an incoming object into the creation data that subclasses test and build
 * from. TryCreateBuildInformation is sealed, so all subclasses share one rule for which objects
 * yield data and with which identity.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal abstract class BlockExtensionBuilderBase : ConcreteSupplementBuilderBase<FunctionalCoreCreationData>
	{
		/// <summary>
		/// Consulted only in TryCreateBuildInformation to look up the identity of F-blocks;
		/// subclasses cannot reach it.
		/// </summary>
		private readonly IFailsafeBlockIdentityStorage m_FBlockIdentityStorage;

		protected IFomFunctionalObjectsBlFactory FomFunctionalObjectsBlFactory { get; private set; }

		protected IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

		protected IPlainCodedLinkLogic PlainCodedLinkLogic { get; private set; }

		protected IBlockCandidateFinder BlockCandidateFinder { get; private set; }

		protected IAdditionalsFactory AdditionalsFactory { get; private set; }

		protected BlockExtensionBuilderBase(FBlockExtensionBuilderData builderData)
		{
			FomFunctionalObjectsBlFactory = builderData.FomFunctionalObjectsBlFactory;
			AdditionalsFactory = builderData.AdditionalsFactory;
			m_FBlockIdentityStorage = builderData.FailsafeBlockIdentityStorage;
			BlockCandidateFinder = builderData.BlockCandidateFinder;
			FailsafeObjectFactory = builderData.FailsafeObjectFactory;
			PlainCodedLinkLogic = builderData.PlainCodedLinkLogic;
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException when the creation data holds a block that
		/// is not an IFBlock, so call this only for data whose IsFBlock is true.
		/// </summary>
		protected FunctionalBlockData CreateFunctionalBlockData(FunctionalCoreCreationData failsafeObject)
		{
			return new FunctionalBlockData(failsafeObject.FBlockIdentity, (IFBlock)failsafeObject.Block, AdditionalsFactory);
		}

		protected sealed override Option<FunctionalCoreCreationData> TryCreateBuildInformation(IFObject fobject)
		{
			if (fobject == null)
			{
				throw new ArgumentNullException("fobject");
			}
			IOfflineBlockBase block = fobject as IOfflineBlockBase;
			// Anything that is not an offline block yields None instead of an error; only a null
			// object throws.
			if (block == null)
			{
				return Option<FunctionalCoreCreationData>.None;
			}
			Siemens.Automation.ObjectFrame.ICoreObject coreObject = block.ExtractEncapsulatedCoreObject();
			IFBlock fBlock = block as IFBlock;
			if (fBlock == null)
			{
				// A non-F block gets an identity made from a default BlockName, because
				// CreateFunctionalCreationData throws on a null identity.
				return Option.Some<FunctionalCoreCreationData>(FunctionalCoreCreationData.CreateFunctionalCreationData(new FBlockIdentity(default(BlockName)), coreObject, block));
			}
			// For F-blocks the identity comes from storage; when storage has none, the whole
			// result is None and no supplement is built.
			return Option.Map<FBlockIdentity, FunctionalCoreCreationData>(m_FBlockIdentityStorage.TryGetIdentity(fBlock), (FBlockIdentity identity) => FunctionalCoreCreationData.CreateFunctionalCreationData(identity, coreObject, block));
		}
	}
}
