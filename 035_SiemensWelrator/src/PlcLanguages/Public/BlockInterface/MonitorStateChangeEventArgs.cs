namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;

    using PublicUse = Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUseAttribute;

    /// <summary>
    /// This class contains information about monitor state for offline programs.
    /// </summary>
    [PublicUse]
    public sealed class MonitorStateChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether [monitor start state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [monitor start state]; otherwise, <c>false</c>.
        /// </value>
        public bool MonitorStartState { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [monitor stop state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [monitor stop state]; otherwise, <c>false</c>.
        /// </value>
        public bool MonitorStopState
        {
            // Derived from MonitorStartState, so start and stop are always opposite and can never
            // both be set.
            get { return this.MonitorStartState == false; }
        }

        /// <summary>
        /// Gets a value indicating whether [state changing].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [state changing]; otherwise, <c>false</c>.
        /// </value>
        public bool StateChanging { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [state changed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [state changed]; otherwise, <c>false</c>.
        /// </value>
        public bool StateChanged
        {
            // Derived from StateChanging, so one event is either a "changing" notice or a
            // "changed" notice, never both.
            get { return this.StateChanging == false; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="startState">if set to <c>true</c> [start state].</param>
        /// <param name="stateChanging">if set to <c>true</c> [state changing].</param>
        internal MonitorStateChangeEventArgs(bool startState, bool stateChanging)
        {
            // Both flags are set only here and cannot change afterwards, since the setters are
            // private and the constructor is internal.
            this.MonitorStartState = startState;
            this.StateChanging = stateChanging;
        }
    }
}
