/*
 * Base for the two ways of storing whether a block is used in the F program. It holds a non-null
 * block and gives subclasses access to the IFailSafe attribute set on the block's core object,
 * where bit UsedMask (4) of FailSafeAttributes marks use.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal abstract class BlockUsedInFProgram : IBlockUsedInFProgram
    {
        protected readonly IBlock m_Block;
        protected const int UsedMask = 4;

        protected BlockUsedInFProgram(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            m_Block = block;
        }

        protected bool CanGetAttributeSet()
        {
            // GetAttributeSet does not make this check, so callers test this first when the core
            // object may be missing.
            return m_Block?.CoreObject != null;
        }

        protected IFailSafe GetAttributeSet()
        {
            return m_Block.CoreObject.GetAttributeSet<IFailSafe>();
        }

        protected void SetUsedFlagInFailsafeAttributeSet(bool isFailsafe)
        {
            // Fetches the attribute set without checking for a core object.
            var attributeSetIsFailsafe = GetAttributeSet();
            if (isFailsafe)
            {
                attributeSetIsFailsafe.FailSafeAttributes |= UsedMask;
            }
            else
            {
                // Clears only bit 4 and leaves every other failsafe attribute bit as it was.
                attributeSetIsFailsafe.FailSafeAttributes &= ~UsedMask;
            }
        }

        public abstract bool UsedInFProgram { get; set; }
    }
}
