/*
 * Stands in as the IBreakpointState of a breakpoint that no longer exists. It keeps only the
 * switched-off flag passed to its constructor, and every other property, event accessor and method
 * throws an ObjectDisposedException. All members are explicit interface implementations, so they
 * can be reached only through an IBreakpointState reference. Callers can still read SwitchedOff to
 * decide how to treat the dead breakpoint, while any other use fails at once.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// This <see cref="IBreakpointState"/> state if thrown if a not existing <see cref="IBreakpoint"/> is initialized. The Constructor expects the information
    /// of the breakpoint (enabled, temporary...), but all methods throw an <see cref="System.ObjectDisposedException"/>. The
    /// <see cref="IBreakpointState.SwitchedOff"/> has the value from the constructor.
    /// </summary>
    internal class DisposedBreakpointState : IBreakpointState
    {
        /// <summary>
        /// Set once in the constructor and never changed; it is the only data this state holds.
        /// </summary>
        private readonly bool m_SwitchedOff;

        /// <summary>
        /// This property is a getter of a new <see cref="System.ObjectDisposedException"/>.
        /// </summary>
        private System.Exception DisposedException
        {
            get
            {
                return new System.ObjectDisposedException("BreakpointInfo");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposedBreakpointState"/> class.
        /// </summary>
        /// <param name="switchedOff">The breakpoint is switched off.</param>
        public DisposedBreakpointState(bool switchedOff)
        {
            m_SwitchedOff = switchedOff;
        }

        bool IBreakpointState.ContinuousActiveStateInHalt
        {
            get
            {
                throw DisposedException;
            }
        }

        PLDebug.BreakPointState IBreakpointState.State
        {
            get
            {
                throw DisposedException;
            }
        }

        /// <summary>
        /// The only member here that does not throw; it returns the value captured at construction.
        /// </summary>
        bool IBreakpointState.SwitchedOff
        {
            get { return m_SwitchedOff; }
        }

        bool IBreakpointState.Temporary
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.TriggerAfterAddress
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.IsVisible
        {
            get
            {
                throw DisposedException;
            }
        }

        BreakpointType IBreakpointState.BreakpointType
        {
            get
            {
                throw DisposedException;
            }
        }

        /// <summary>
        /// Subscribing and unsubscribing both throw, so no result handler can be attached to this
        /// state, and code that removes its handler during cleanup must expect the exception as
        /// well.
        /// </summary>
        event PLDebug.JobResultHandler IBreakpointState.StateResult
        {
            add
            {
                throw DisposedException;
            }
            remove
            {
                throw DisposedException;
            }
        }

        string IBreakpointState.MessageId
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.CanBeEnabled
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.CanBeDisabled
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.IsInAnInstalledStated
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.IsReallyInstalledOnDevice
        {
            get
            {
                throw DisposedException;
            }
        }

        bool IBreakpointState.Activate()
        {
            throw DisposedException;
        }

        bool IBreakpointState.AppendToActivate(PLDebug.IDebugStateJob debugStateJob)
        {
            throw DisposedException;
        }

        bool IBreakpointState.Deactivate()
        {
            throw DisposedException;
        }

        bool IBreakpointState.Deinstall()
        {
            throw DisposedException;
        }

        void IBreakpointState.HandleJobResult(object sender, PLDebug.JobResultArgs args)
        {
            throw DisposedException;
        }

        bool IBreakpointState.Install(PLDebug.IBreakPoint breakpoint)
        {
            throw DisposedException;
        }

        /// <summary>
        /// The method throws before it returns, so the caller receives no next state through the
        /// out parameter and no callback is run.
        /// </summary>
        void IBreakpointState.SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState)
        {
            throw DisposedException;
        }

        void IBreakpointState.SwitchOn(PLDebug.IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback)
        {
            throw DisposedException;
        }
    }
}
