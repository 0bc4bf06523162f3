/*
 * Classifies a newly created F instance data block whose plus function block already carries the
 * role FBlockStandardOrphaned. For such a block it returns a fixed identity with that role, origin
 * NotFromBlockLibrary, no group and an unknown name. Any other block yields null, so the creation
 * handler moves on to the next classifier. The test reads the data block type through the IECPL
 * facade and finds the function block through the failsafe object factory.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using DatablockType = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    /// <summary>
    /// This Handler is only needed for orphaned coded idb, which do not have an actual backlink to their fb in editor block level.
    /// This is an intended behavior of classic Tia V20.
    /// So we must search for a fb, which has the corresponding idb written at idb creation.
    /// The found Fb will be written to the idb data.
    /// </summary>
    internal class FBlockOrphanedCodedIdbCreationClassificationHandler : IFBlockCreationClassificationHandler
    {
        /// <summary>
        /// Shared by every block this handler classifies.
        /// </summary>
        private static readonly FBlockIdentity s_OrphanedCodedBlockIdentity =
            new FBlockIdentity(BlockMainRole.FBlockStandardOrphaned, BlockOrigin.NotFromBlockLibrary, BlockGroup.None,
                BlockName.UnknownBlock);

        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public IIecplInfoPublicFacade IecplFacade { get; }

        public FBlockOrphanedCodedIdbCreationClassificationHandler(IFailsafeObjectFactory failsafeObjectFactory,
            IIecplInfoPublicFacade iecplFacade)
        {
            // Assigned before the null check. A null facade still makes the constructor throw, so
            // no instance ever holds a null facade.
            IecplFacade = iecplFacade;
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            if (iecplFacade == null)
            {
                throw new ArgumentNullException(nameof(iecplFacade));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Null means this handler does not classify the block; the caller then tries the next
        /// handler.
        /// </summary>
        public FBlockIdentity ClassifyBlock(ICoreObject block)
        {
            if (!IsOrphanedCoded(block))
            {
                return null;
            }

            return s_OrphanedCodedBlockIdentity;
        }

        private bool IsOrphanedCoded(ICoreObject block)
        {
            // Short-circuit evaluation keeps the cheap checks first. The failsafe IDB wrapper is
            // only created once the block is an F instance data block, and the casts on fb run
            // only after TryGetFb has found a function block.
            return
                block.IsTypeOf(typeof(DataBlockData)) &&
                DbIsTypeOf(block, DatablockType.InstanceF) &&
                TryGetFb(block, out var fb) &&
                ((ICommonBlockBase)fb).IsPlusBlock &&
                ((IFBlock) fb).FBlockExtension.Role == BlockMainRole.FBlockStandardOrphaned;
        }

        /// <summary>
        /// Nothing extra is stored for orphaned IDBs; only the identity is set.
        /// </summary>
        public void SetAdditionalInformation(ICoreObject block)
        {
        }

        /// <summary>
        /// Returns false instead of throwing when the object has no business logic block or that
        /// block is not an IDataBlock.
        /// </summary>
        protected bool DbIsTypeOf(ICoreObject coreObject, DatablockType datablockType)
        {
            var iecDataBlock = IecplFacade.GetBusinessLogicBlock(coreObject) as IDataBlock;

            if (iecDataBlock == null)
            {
                return false;
            }

            return iecDataBlock.DatablockType.Type == datablockType;
        }

        /// <summary>
        /// Succeeds only when the failsafe factory can wrap the object as an IFInstanceDataBlock
        /// and that IDB reports a function block. In every other case functionBlock is null and the
        /// result is false.
        /// </summary>
        private bool TryGetFb(ICoreObject dbCoreObject, out IFFunctionBlock functionBlock)
        {
            if (m_FailsafeObjectFactory.TryCreate<IFInstanceDataBlock>(dbCoreObject, out var idb) &&
                idb.HasFunctionBlock)
            {
                functionBlock = idb.FunctionBlock;
                return true;
            }

            functionBlock = null;
            return false;
        }
    }
}
