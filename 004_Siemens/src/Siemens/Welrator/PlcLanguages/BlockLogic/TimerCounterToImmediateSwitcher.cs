/*
 * Forwarder stage that turns timer and counter area operands into unsigned 16-bit immediate values
 * carrying their number and passes every other area to the base Forwarder unchanged.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class TimerCounterToImmediateSwitcher : Forwarder
    {
        public TimerCounterToImmediateSwitcher(IMC7plusExchange2 output)
            : base(output)
        {
        }

        public override void AddDirectArea(int uid, Area area, uint offset)
        {
            switch (area)
            {
                case Area.TIMER:
                case Area.COUNTER:
                    {
                        // For timers and counters the offset holds the number. Offset 5 becomes
                        // immediate 5, and anything above 65535 throws, because the value has to
                        // fit in 16 bits.
                        uint number = offset;
                        if (number > ushort.MaxValue)
                            throw new BlockLogicException("Invalid number of Timer or Counter");

                        AddImmediate(uid, PlusType.UNSIGNED_16_FIXED_POINT_NUMBER, (ulong)number);
                        break;
                    }
                default:
                    base.AddDirectArea(uid, area, offset);
                    break;
            }
        }
    }
}
