/*
 * Adapts IExchanger calls to a native UmIndependentFragmentsExchanger. Each method forwards its
 * arguments unchanged to a Module1 entry point and then keeps this object alive until that call
 * has returned. The native pointer comes from the constructor and is held for the object's
 * lifetime. Nothing in this class releases it.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo.IndependentFragments
{
    using System.Runtime.InteropServices;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IndependentFragments;

    unsafe internal class IndependentFragmentsExchanger : IExchanger
    {
        public IndependentFragmentsExchanger(UmIndependentFragmentsExchanger* impl) {
            m_Impl = impl;
        }

        public virtual void Group(uint firstCodeAddress, uint lastCodeAddress)
        { 
            Module1.auw(m_Impl, firstCodeAddress, lastCodeAddress);
            // Stops the collector from treating this object as dead while the native call using
            // m_Impl is still running; every method here ends the same way.
            System.GC.KeepAlive(this);
        }

        public virtual void BeginSequence(uint count, uint firstCodeAddress, uint lastCodeAddress)
        { 
            Module1.aux(m_Impl, count, firstCodeAddress, lastCodeAddress);
            System.GC.KeepAlive(this);
        }

        public virtual void EndSequence()
        { 
            Module1.auy(m_Impl);
            System.GC.KeepAlive(this);
        }

        public virtual void BeginParallel(uint count)
        { 
            Module1.auz(m_Impl, count);
            System.GC.KeepAlive(this);
        }

        public virtual void EndParallel()
        {
            Module1.ava(m_Impl);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// t and r are marshalled as one-byte booleans, as the U1 attributes state.
        /// </summary>
        public virtual void TISHint(uint codeAddress, [MarshalAs(UnmanagedType.U1)] bool t, [MarshalAs(UnmanagedType.U1)] bool r)
        { 
            Module1.avb(m_Impl, codeAddress, t, r);
            System.GC.KeepAlive(this);
        }

        public virtual void TISSequence(uint firstCodeAddress, uint lastCodeAddress)
        {
            Module1.avc(m_Impl, firstCodeAddress, lastCodeAddress);
            System.GC.KeepAlive(this);
        }

        public virtual void LongJump(uint codeAddress)
        { 
            Module1.avd(m_Impl, codeAddress);
            System.GC.KeepAlive(this);
        }

        private UmIndependentFragmentsExchanger* m_Impl;
    }
}
