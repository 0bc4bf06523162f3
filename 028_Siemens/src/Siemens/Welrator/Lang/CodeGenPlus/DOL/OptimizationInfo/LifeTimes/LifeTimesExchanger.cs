/*
 * Adapts lifetime IExchanger calls to a native UmLifeTimesExchanger. Each call converts the
 * managed Kind and Location to their native counterparts through Module1, forwards them together
 * with the slot number, and keeps this object alive until the call returns.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo.LifeTimes
{
    using System;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    unsafe internal class LifeTimesExchanger : IExchanger
    {
        public LifeTimesExchanger(UmLifeTimesExchanger* impl) {
            m_Impl = impl;
        }

        public virtual void Slot(Kind kind, Location location,
            uint slotNumber)
        {
            UmLifeTimes.Kind eval1;
            UmLifeTimes.Location eval2;

            // The native pointer is read once into a local and used for the whole call.
            UmLifeTimesExchanger* pImpl = m_Impl;

            eval2 = Module1.alt(location);
            eval1 = Module1.alv(kind);
            // The cast keeps only the low 8 bits of slotNumber in an unchecked context, so a slot
            // of 300 would arrive as 44; AddressRange below narrows the same way.
            Module1.ave(pImpl, eval1, eval2, (byte) slotNumber);

            GC.KeepAlive(this);
        }

        public virtual void AddressRange(Kind kind, Location location, uint slotNumber,
            uint firstCodeAddress, uint lastCodeAddress)
        {
            UmLifeTimes.Kind eval1;
            UmLifeTimes.Location eval2;

            UmLifeTimesExchanger* pImpl = m_Impl;

            eval2 = Module1.alt(location);
            eval1 = Module1.alv(kind);
            Module1.avf(pImpl, eval1, eval2, (byte) slotNumber, firstCodeAddress, lastCodeAddress);

            GC.KeepAlive(this);
        }

        private UmLifeTimesExchanger* m_Impl;
    }
}
