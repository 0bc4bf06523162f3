/*
 * Forwards array element counts, keyed by code address, to a native exchanger whose pointer is
 * given at construction and is not freed here; GC.KeepAlive keeps the wrapper reachable through
 * each native call.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo.ArrayLength
{
    internal class ArrayLengthExchanger : DOLInternal.MC7plus.ArrayLength.IExchanger
    {
        unsafe UmArrayLengthExchanger* m_Impl;

        public unsafe ArrayLengthExchanger(UmArrayLengthExchanger* impl)
        {
            m_Impl = impl;
        }

        public virtual unsafe void AddArrayElementCount(uint codeAddress, int arrayElements)
        {
            Module1.ArrayElementCount(m_Impl, codeAddress, arrayElements);
            System.GC.KeepAlive(this);
        }
    }
}
