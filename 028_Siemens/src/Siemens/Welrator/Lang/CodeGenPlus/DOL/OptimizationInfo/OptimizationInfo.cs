/*
 * Holds one native UmOptimizationInfo together with four managed exchanger wrappers, and hands
 * those wrappers out through getters. Explicit disposal releases the native object once. The
 * pointer is then null, so repeated Dispose calls do nothing more.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo
{
    using DOLInternal.MC7plus;
    using LifeTimes;
    using IndependentFragments;
    using SingleAttributes;
    using ArrayLength;
    using System;
    using System.Runtime.InteropServices;

    unsafe internal partial class OptimizationInfo : IOptimizationInfo
    {
        // Access to nested exchangers

        public virtual DOLInternal.MC7plus.LifeTimes.IExchanger GetLifeTimes() { return m_LiTi; }
        /// <summary>
        /// Like GetLifeTimes, this returns the field as it is, null included, whereas the next two
        /// getters throw InvalidOperationException when their exchanger is missing.
        /// </summary>
        public virtual DOLInternal.MC7plus.IndependentFragments.IExchanger GetIndependentFragments() { return m_Inde; }

        public virtual DOLInternal.MC7plus.SingleAttributes.IExchanger GetSingleAttributes()
        {
            if (m_SiAttr == null) {
                throw new InvalidOperationException();
            }

            return m_SiAttr;
        }

        public virtual DOLInternal.MC7plus.ArrayLength.IExchanger GetArrayLength()
        {
            if (m_ArrayLength == null) {
                throw new InvalidOperationException();
            }

            return m_ArrayLength;
        }

        #region Non public Dispose pattern for UM class

        private void ReleaseNative()
        {
            // A local copy makes the null check and both native calls use the same pointer value.
            UmOptimizationInfo* pImpl = m_Impl;

            if (pImpl != null) {

                Module1.amn(pImpl);

                Module1.delete(pImpl, 168ul);
            }

            // Cleared even when it was already null, so ReleaseNative can run any number of times.
            m_Impl = null;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Only explicit disposal releases native memory; a false argument does nothing.
            if (A_0) {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);

            GC.KeepAlive(this);
        }

        #endregion

        private LifeTimesExchanger m_LiTi;
        private IndependentFragmentsExchanger m_Inde;
        private SingleAttributesExchanger m_SiAttr;
        private ArrayLengthExchanger m_ArrayLength;

        private UmOptimizationInfo* m_Impl;
    }
}
