/*
 * Validates a proposed data block number in three steps, in this order. First it checks the range
 * that the MDD edit attributes of the callee's PLC allow for data blocks. Then it checks an
 * explicit minimum and maximum passed in. Finally it looks for an existing data block with that
 * number. ValidateBlockNumber stops at the first failure and returns the matching
 * NumberValidationResult, together with a message whose arguments hold the violated bounds, or the
 * resource id for an existing object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    class NumberValidator
    {
        private readonly ICoreObject m_Caller;
        private readonly ICoreObject m_Callee;
        private readonly IBlockService m_BlockService;

        protected ICoreObject Caller { get { return m_Caller; } }
        protected ICoreObject Callee { get { return m_Callee; } }
        protected IBlockService BlockService { get { return m_BlockService; } }

        /// <summary>
        /// Caller and callee may be null. A null callee skips the MDD range step; the duplicate
        /// lookup passes Caller to the block service unchanged.
        /// </summary>
        internal NumberValidator(ICoreObject caller, ICoreObject callee, IBlockService blockService)
        {
            if (blockService == null)
                throw new ArgumentNullException("blockService");
            m_Caller = caller;
            m_Callee = callee;
            m_BlockService = blockService;
        }

        /// <summary>
        /// Example: number 5 with bounds 1 and 10 for a new block is VALID unless the MDD range
        /// rejects 5 or a data block 5 is found. With isNewBlock false, an existing block 5 is not
        /// counted as a duplicate.
        /// </summary>
        public NumberValidationResult ValidateBlockNumber(int number, int minBlockNumber, int maxBlockNumber, bool isNewBlock, out InstanceCheckMessage message)
        {
            List<MDDMinMax> rangesArray = null;
            if (!ValidateMddMinMax(number, out rangesArray))
            {
                // rangesArray is always set when the MDD step fails, so index 0 holds the DB range
                // whose bounds fill the message.
                message = new InstanceCheckMessage("BL_INVALID_BLOCK_NUMBER", rangesArray[0].MinValue.ToString(),
                    rangesArray[0].MaxValue.ToString());
                return NumberValidationResult.BL_INVALID_BLOCK_NUMBER;
            }
            if (!ValidateMinMax(number, minBlockNumber, maxBlockNumber))
            {
                message = new InstanceCheckMessage("BL_INVALID_BLOCK_NUMBER", minBlockNumber, maxBlockNumber);
                return NumberValidationResult.BL_INVALID_BLOCK_NUMBER;
            }
            if (IsDuplicateBlockNumber(number, isNewBlock))
            {
                message = new InstanceCheckMessage("BL_OBJECT_ALREADY_EXIST", true);
                return NumberValidationResult.BL_OBJECT_ALREADY_EXIST;
            }

            message = null;
            return NumberValidationResult.VALID;
        }

        private bool ValidateMddMinMax(int numValue, out List<MDDMinMax> mddMinMax)
        {
            mddMinMax = null;
            if (Callee == null)
                return true;

            // The MDD range is used only when the callee's business-logic block is an IIECPLObject
            // with a controller target. Otherwise the number passes this step and mddMinMax stays
            // null.
            var plcStruct = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Callee) as IIECPLObject;
            if (plcStruct != null && plcStruct.ControllerTarget != null)
            {
                var mddRanges = plcStruct.PLC.MDD.EditAttributes;
                mddMinMax = new List<MDDMinMax> { mddRanges.DBRange };
                return mddRanges.IsSupported(BlockClass.eDB, numValue);
            }
            return true;
        }

        private bool IsDuplicateBlockNumber(int numValue, bool isNewBlock)
        {
            // Searches data blocks only; the lookup runs even for existing blocks, but only new
            // ones can be duplicates.
            if (BlockService.FindBlockByAddress(Caller, BlockClass.eDB, numValue).Length > 0 && isNewBlock)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both bounds are inclusive: with 1 and 10, the numbers 1 and 10 pass, while 0 and 11
        /// fail.
        /// </summary>
        private bool ValidateMinMax(int numValue, int minBlockNumber, int maxBlockNumber)
        {
            if (numValue < minBlockNumber || numValue > maxBlockNumber)
            {
                return false;
            }

            return true;
        }
    }
}
