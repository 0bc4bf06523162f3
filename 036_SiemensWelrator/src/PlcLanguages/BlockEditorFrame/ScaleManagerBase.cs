/*
 * Keeps a single zoom percentage that starts at 100 and may only move within a minimum and
 * maximum, by fixed steps or to a given value. Every change goes through SetScalingInternal:
 * OnScalingChanging can veto it, and an accepted change raises BeginScalingChanged, pushes the new
 * value to each attached listener, then raises EndScalingChanged. Listeners also receive the
 * current value the moment they are attached.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame {
    public class ScaleManagerBase : IScaleManager {
        readonly IList<IScalable> m_Listeners = new List<IScalable>();
        int m_Scaling = c_DefaultScaling;
        const int c_DefaultScaling = 100;
        readonly int m_ScalingStep;
        readonly int m_MinimumScaling;
        readonly int m_MaximumScaling;

        /// <summary>
        /// Defaults to a range of 10 to 500 with a step of 10; the start value of 100 is not
        /// checked against custom bounds.
        /// </summary>
        public ScaleManagerBase()
            : this(10, 500, 10) {
        }

        public ScaleManagerBase(int minimumScaling, int maximumScaling, int scalingStep) {
            m_MinimumScaling = minimumScaling;
            m_MaximumScaling = maximumScaling;
            m_ScalingStep = scalingStep;
        }

        public event EventHandler BeginScalingChanged;

        public event EventHandler EndScalingChanged;

        protected virtual void OnScalingChanged(int oldScaling, int newScaling) {
            if (BeginScalingChanged != null)
                BeginScalingChanged(this, EventArgs.Empty);

            // Listeners get GetScaling() rather than the passed value, so a subclass overriding
            // GetScaling decides what they see.
            newScaling = GetScaling();
            foreach (var listener in m_Listeners)
                listener.SetScaling(newScaling, this);

            if (EndScalingChanged != null)
                EndScalingChanged(this, EventArgs.Empty);
        }

        protected virtual void OnScalingChanging(int oldScaling, int newScaling, out bool cancelChange) {
            // A value outside the range is rejected, not clamped: at 500 with step 10,
            // IncreaseScaling asks for 510, which is cancelled, and the scaling stays 500.
            cancelChange = newScaling == oldScaling || newScaling < m_MinimumScaling || newScaling > m_MaximumScaling;
        }

        private int SetScalingInternal(int scaling) {
            var oldScaling = m_Scaling;
            var newScaling = scaling;
            bool cancel;
            OnScalingChanging(oldScaling, newScaling, out cancel);
            if (!cancel) {
                m_Scaling = newScaling;
                OnScalingChanged(oldScaling, newScaling);
            }
            // Returns the stored value whether or not the change was accepted, so callers can
            // compare it with the request to detect a veto.
            return m_Scaling;
        }

        #region IScaleManager Member

        public virtual int GetScaling() {
            return m_Scaling;
        }

        public virtual int SetScaling(int scaling) {
            return SetScalingInternal(scaling);
        }

        public virtual int GetScalingStep() {
            return m_ScalingStep;
        }

        public virtual int IncreaseScaling() {
            return SetScalingInternal(m_Scaling + m_ScalingStep);
        }

        public virtual int DecreaseScaling() {
            return SetScalingInternal(m_Scaling - m_ScalingStep);
        }

        public virtual int ResetScaling() {
            return SetScalingInternal(c_DefaultScaling);
        }

        public virtual void Attach(IScalable scalable) {
            if (scalable == null)
                throw new ArgumentNullException("scalable");
            // Duplicates are refused so a listener is never notified twice per change.
            if (m_Listeners.Contains(scalable))
                throw new ArgumentException("The specified scalable is already registered.", "scalable");

            m_Listeners.Add(scalable);
            scalable.SetScaling(GetScaling(), this);
        }

        public virtual void Detach(IScalable scalable) {
            if (scalable == null)
                throw new ArgumentNullException("scalable");
            if (!m_Listeners.Contains(scalable))
                throw new ArgumentException("The specified scalable is not registered.", "scalable");

            m_Listeners.Remove(scalable);
        }

        #endregion
    }
}
