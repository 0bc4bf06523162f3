/*
 * Event data pairing the IIECPLObject given as created object with a HookingContext; the
 * constructor stores both in readonly fields without null checks and the properties only read them
 * back.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface
{
    public class BlockListenerEventArgs : EventArgs
    {
        private readonly IIECPLObject m_CreatedObject;

        private readonly HookingContext m_HookingContext;

        public BlockListenerEventArgs(IIECPLObject createdObject, HookingContext hookingContext)
        {
            m_CreatedObject = createdObject;
            m_HookingContext = hookingContext;
        }

        public IIECPLObject IIECPLObject => m_CreatedObject;

        public HookingContext HookingContext => m_HookingContext;
    }
}
