/*
 * Reports whether a core object stands for a system block: a live, non-reference object whose
 * GetIECPLObject result is an IBlock with block class SDB or SFC.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class PIEBasics
    {
        #region Instance methods (internal)

        internal Boolean CheckSystemBlock(ICoreObject block)
        {
            // Null, deleting, deleted and IsTRef objects, and objects whose GetIECPLObject result
            // is not an IBlock, all yield false without a block-type check.
            if (block != null && !block.IsDeleting && !block.IsDeleted && !block.IsTRef)
            {
                IBlock iecBlock = block.GetIECPLObject() as IBlock;
                if (iecBlock != null)
                {
                    if (iecBlock.Blocktype == BlockClass.SDB || iecBlock.Blocktype == BlockClass.SFC)
                        {       //system DB or FC detected
                            return true;        //optimized access prohibited because it is not transparent for the user
                        }
                }
            }
            return false;
        }
        #endregion Instance methods (internal)
    }
}
