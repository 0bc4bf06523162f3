/*
 * Forwards boolean and integer attribute ids to a native UmSingleAttributesExchanger through
 * Module1, keeping this object alive until each native call has returned; the pointer is stored as
 * given and never released here.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo.SingleAttributes
{
    using System;

    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.SingleAttributes;

    unsafe internal class SingleAttributesExchanger : IExchanger
    {
        public SingleAttributesExchanger(UmSingleAttributesExchanger* impl) {
            m_Impl = impl;
        }

        public virtual void AddBooleanAttribute(uint id)
        { 
            Module1.atw(m_Impl, id);
            GC.KeepAlive(this);
        }

        public virtual void AddIntAttribute(uint id, int value)
        {
            Module1.atx(m_Impl, id, value);
            GC.KeepAlive(this);
        }

        private UmSingleAttributesExchanger* m_Impl;
    }
}
