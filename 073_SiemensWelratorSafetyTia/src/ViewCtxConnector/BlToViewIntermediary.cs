/*
 * Holds one callback supplied from the view side so that business-logic code can ask it to run
 * delegates. Calls made while no callback is registered, or made with a null delegate, return null
 * instead of failing.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.ViewCtxConnector {
    public class BlToViewIntermediary : AbstractDlc, IBlToViewIntermediary {

        /// <summary>
        /// Only one callback may be set at a time; registering null leaves the slot empty for a
        /// later registration.
        /// </summary>
        private BlToViewDelegate m_BlToViewCall;

        private BlToViewIntermediary() {

        }

        #region IBlToViewIntermediary Members

        void IBlToViewIntermediary.RegisterCallback(BlToViewDelegate callback) {

            if (m_BlToViewCall != null) {
                // A second registration without an UnRegisterCallback in between throws.
                throw new InvalidOperationException("Already registered a callback!");
            }

            m_BlToViewCall = callback;

        }

        void IBlToViewIntermediary.UnRegisterCallback() {
            m_BlToViewCall = null;
        }

        object IBlToViewIntermediary.CallViewCtxCallback(Delegate d, object[] args) {
            return d == null || m_BlToViewCall == null ? null : m_BlToViewCall(d, args);
        }

        public bool HasValidCallback() {
            return m_BlToViewCall != null;
        }
        #endregion
    }
}
