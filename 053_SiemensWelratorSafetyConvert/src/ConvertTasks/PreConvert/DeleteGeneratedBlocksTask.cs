/*
 * Before conversion, removes the block data behind generated runtime blocks. Run creates the
 * identity serialization object, then walks every FailsafePlusBlockInfo object the collector
 * offers for upgrade. For each object whose stored F-block identity says origin Tia and role
 * Runtime, it deletes the linked code block data, or, if there is none, the data block data. Block
 * info objects without a stored identity are left untouched.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage;
using Siemens.Welrator.Safety.Tia.Model.Converting;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PreConvert
{
    /// <summary>
    /// This task deletes the generated runtime blocks in V13
    /// </summary>
    class DeleteGeneratedBlocksTask : BaseConvertTask<PreConvertContext>
    {
        /// <summary>
        /// Set at the start of Run. BelongsToGeneratedBlock reads it, so that check must not run
        /// before Run.
        /// </summary>
        IFBlockIdentitySerialization m_FBlockIdentitySerialization;

        public override void Run()
        {
            m_FBlockIdentitySerialization = new FBlockIdentitySerialization();

            DeleteBlocksInV13(typeof(FailsafePlusBlockInfo));
        }

        void DeleteBlocksInV13(Type ofType)
        {
            foreach (var coFPlusBlockInfo in Context.ObjectCollector.GetObjectsToUpgrade(ofType))
            {
                if (BelongsToGeneratedBlock(coFPlusBlockInfo))
                {
                    DeleteBelongingBlock(coFPlusBlockInfo);
                }
            }
        }

        void DeleteBelongingBlock(ICoreObject coFPlusBlockInfo)
        {
            // At most one object is deleted. The data block link is consulted only when no code
            // block data was found, and when neither relation yields an object nothing happens.
            ICoreObject coBlockdata = null;
            if (Context.ObjectFrameAccessor.HasRelation(coFPlusBlockInfo,FailsafePlusBlockInfo.CodeBlockData))
            {
                coBlockdata = Context.ObjectFrameAccessor.GetLinkedObject(coFPlusBlockInfo, FailsafePlusBlockInfo.CodeBlockData);
            }
            if (coBlockdata == null && Context.ObjectFrameAccessor.HasRelation(coFPlusBlockInfo, FailsafePlusBlockInfo.DataBlockData))
            {
                coBlockdata = Context.ObjectFrameAccessor.GetLinkedObject(coFPlusBlockInfo, FailsafePlusBlockInfo.DataBlockData);
            }
            if (coBlockdata != null)
            {
                coBlockdata.Delete();
            }
        }

        bool BelongsToGeneratedBlock(ICoreObject coFPlusBlockInfo)
        {
            var plusBlockInfoAttribute = coFPlusBlockInfo.GetAttributeSet<IFailsafePlusBlockInfo>();
            var serializedFBlockIdentity = plusBlockInfoAttribute.FBlockIdentity;
            // An empty identity stream counts as not generated and is never passed to the
            // deserializer.
            if (serializedFBlockIdentity.Any())
            {
                var fblockIdentity = m_FBlockIdentitySerialization.SerializeFromByteStream(serializedFBlockIdentity);
                return fblockIdentity.Origin == BlockOrigin.Tia && fblockIdentity.Role == BlockMainRole.Runtime;
            }
            return false;
        }
    }
}
