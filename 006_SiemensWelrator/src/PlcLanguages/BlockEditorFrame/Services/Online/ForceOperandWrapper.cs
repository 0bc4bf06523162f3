/*
 * Adapts a force handler to the IForceOperand interface. Each public call checks its arguments and
 * forwards to the handler. For callbacks, it wraps the caller's handler so that handler receives a
 * ModifyDebugValueArgs pairing the operand with the handler's result args. CanForce turns the
 * handler's yes/no answer into a modify type chosen by whether the operand is Bool. The wrapper
 * owns the handler: Dispose disposes it and clears the field, so no other member may be called
 * after Dispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public class ForceOperandWrapper : IForceOperand
    {
        /// <summary>
        /// Set once by the constructor and cleared by Dispose; every member other than Dispose
        /// reads it without a null check.
        /// </summary>
        private IForceHandler m_ForceHandler;

        /// <summary>
        /// Rejecting null here lets every later call use the handler directly until the wrapper is
        /// disposed.
        /// </summary>
        internal ForceOperandWrapper(IForceHandler forceHandler)
        {
            if (forceHandler == null)
            {
                throw new ArgumentNullException("forceHandler");
            }

            m_ForceHandler = forceHandler;
        }

        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly",
         Justification = "implements IDisposable Protocol")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // A second Dispose finds the field already null and does nothing, so repeated calls
            // are harmless.
            if (disposing && m_ForceHandler != null)
            {
                m_ForceHandler.Dispose();
                m_ForceHandler = null;
            }
        }

        public DebugModifyType CanForce(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            DebugModifyType modifyType = DebugModifyType.None;

            // A Bool operand the handler accepts yields ModifyToZeroOrOne, a non-Bool one yields
            // ModifyToValue, and any operand the handler rejects stays None.
            if (m_ForceHandler.CanForce(operand))
            {
                if (operand.Type.TypeClass == TypeClass.Bool)
                {
                    modifyType = DebugModifyType.ModifyToZeroOrOne;
                }
                else
                {
                    modifyType = DebugModifyType.ModifyToValue;
                }
            }
            return modifyType;
        }

        public bool CanRemoveForce(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            // Removal is allowed under the same condition as forcing; the handler is asked the
            // same CanForce question.
            return m_ForceHandler.CanForce(operand);
        }

        public bool ForceToOne(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            // The lambda captures the operand so the caller's args name the operand that was
            // forced, while the sender is passed through unchanged; the same wrapping is used by
            // the three methods below.
            return m_ForceHandler.ForceToOne(operand, (sender, args) => handler(sender, new ModifyDebugValueArgs(operand, args)));
        }

        public bool ForceToZero(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            return m_ForceHandler.ForceToZero(operand, (sender, args) => handler(sender, new ModifyDebugValueArgs(operand, args)));
        }

        public bool ForceToValue(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            return m_ForceHandler.ForceToValue(operand, (sender, args) => handler(sender, new ModifyDebugValueArgs(operand, args)));
        }

        public bool RemoveForce(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            return m_ForceHandler.RemoveForce(operand, (sender, args) => handler(sender, new ModifyDebugValueArgs(operand, args)));
        }
    }
}
