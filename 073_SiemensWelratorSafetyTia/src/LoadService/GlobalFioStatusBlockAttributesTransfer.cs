/*
 * Marks an online block as the global F-I/O status block and copies the hardware signature value
 * and its type from the offline block onto it. Before copying, it wraps the online block in the
 * status-block view that the block factory provides.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class GlobalFioStatusBlockAttributesTransfer : IGlobalFioStatusBlockAttributesTransfer
    {
        private readonly IBlockFactory m_BlockFactory;

        public GlobalFioStatusBlockAttributesTransfer(IBlockFactory blockFactory)
        {
            m_BlockFactory = blockFactory;
        }

        public void SetOnlineFromOfflineAttributes(IFOnlineBlock onlineBlock, IGlobalFIOStatusBlock globalFIOStatusBlock)
        {
            // An exception is thrown here rather than the step being skipped, so the caller learns
            // that the online block could not take these attributes.
            if (m_BlockFactory.TryDecorateOnlineObject(onlineBlock, out IGlobalFioStatusOnlineBlock _globalFioStatusOnlineBlock) == false)
            {
                throw new InvalidOperationException("onlineBlock is not type of IGlobalFioStatusOnlineBlock");
            }

            _globalFioStatusOnlineBlock.IsFioStatusBlock = true;
            _globalFioStatusOnlineBlock.HardwareSignatureDuringGeneration = globalFIOStatusBlock.HardwareSignatureDuringGeneration;
            _globalFioStatusOnlineBlock.HardwareSignatureType = globalFIOStatusBlock.HardwareSignatureType;
        }
    }
}
