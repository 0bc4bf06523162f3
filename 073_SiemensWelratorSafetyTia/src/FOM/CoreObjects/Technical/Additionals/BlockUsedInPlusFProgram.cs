/*
 * Keeps the used-in-F-program state only as bit 4 of the block's failsafe attribute set. Without a
 * core object the getter returns false and the setter does nothing.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlockUsedInPlusFProgram : BlockUsedInFProgram
    {
        public BlockUsedInPlusFProgram(IBlock block)
            : base(block)
        {
        }

        public override bool UsedInFProgram
        {
            get
            {
                return CanGetAttributeSet() && (GetAttributeSet().FailSafeAttributes & UsedMask) != 0;
            }

            set
            {
                if (CanGetAttributeSet())
                {
                    SetUsedFlagInFailsafeAttributeSet(value);
                }
            }
        }
    }
}
