using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService 
{
    /// <summary>
    /// Enables the correct jump to a breakpoint 
    /// </summary>
    class BreakpointLocationNavigator : ILocationNavigator, IComparable
    {
        private readonly ICommandProcessor CommandProcessor;
        private readonly IBreakPoint Breakpoint;

        private event EventHandler Changed;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="breakpoint">The Breakpoint.</param>
        public BreakpointLocationNavigator(ICommandProcessor commandProcessor, IBreakPoint breakpoint)
        {
            if (commandProcessor == null)
                throw new ArgumentNullException("commandProcessor");
            if (breakpoint == null)
                throw new ArgumentNullException("breakpoint");

            CommandProcessor = commandProcessor;
            Breakpoint = breakpoint;
        }

        /// <summary>
        /// Text of the location corresponding to this navigator.
        /// </summary>
        MultiLanguageString ILocationNavigator.LocationText
        {
            get { return Breakpoint.Location; }
        }


        /// <summary>
        /// Event raised on changing of the location text.
        /// </summary>
        event EventHandler ILocationNavigator.Changed
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }

        /// <summary>
        /// Indicates wheter it is possible to navigate to the location of this navigator.
        /// </summary>
        /// <param name="workingContext">the working context</param>
        /// <returns>true if it is possible to navigate, false otherwise</returns>
        bool ILocationNavigator.CanGoto(IWorkingContext workingContext)
        {
           // Goto reads the block, the network identifier and the statement identifier, so
           // navigation is offered only when all three are present. An address made by the
           // overload that sets the identifiers to -1 fails this check.
           return  Breakpoint.BreakPointAddress != null
                && Breakpoint.BreakPointAddress.Block != null 
                && Breakpoint.BreakPointAddress.NetId >= 0 
                && Breakpoint.BreakPointAddress.UId >= 0;
        }

        /// <summary>
        /// comparism of the location corresponding to different navigators.
        /// </summary>
        /// <param name="obj">other object to compare</param>
        /// <returns>result of comparism</returns>
        int IComparable.CompareTo(Object obj)
        {
            // Null is rejected outright rather than sorted before or after other values.
            if (obj == null)
                throw new ArgumentNullException("obj");
            // The argument may be either a breakpoint or another navigator. A navigator is
            // unwrapped to its breakpoint, so both kinds compare by the same location order, and
            // any other type throws ArgumentException.
            var bp = obj as IBreakPoint;
            if (bp == null)
            {
                // Support comparisons between breakpoint navigators
                var bpNav = obj as BreakpointLocationNavigator;
                if (bpNav == null)
                    throw new ArgumentException("Wrong argument type of obj");
                else
                    bp = bpNav.Breakpoint;
            }
            // The editing culture is taken from this navigator's breakpoint only, so comparing a
            // with b may use a different culture than comparing b with a.
            IComparer<IBreakPoint> bpComparer = new BreakpointLocationComparer(BreakpointLocationComparer.GetEditingCulture(Breakpoint));
            return bpComparer.Compare(Breakpoint, bp);
        }

        /// <summary>
        /// Navigates to the location of this navigator.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="message">The message.</param>
        void ILocationNavigator.Goto(IWorkingContext workingContext, IMessageCell message)
        {
            // The command relies on CanGoto having returned true. Otherwise a null address throws
            // NullReferenceException here.
            ICommand cmd = this.CommandProcessor.CreateCommand("Application.EditObject");
            cmd.CommandObjects = new ArrayList(1);
            cmd.CommandObjects.Add(Breakpoint.BreakPointAddress.Block);
            cmd.Arguments = new NameObjectCollection();
            // The block editor receives the network and statement identifiers as arguments so it
            // can move to the breakpoint's statement, not just open the block.
            cmd.Arguments["NetID"] = Breakpoint.BreakPointAddress.NetId;
            cmd.Arguments["UID"] = Breakpoint.BreakPointAddress.UId;
            // The block is both the command object and the context object.
            cmd.ContextObject = Breakpoint.BreakPointAddress.Block;
            this.CommandProcessor.Execute(cmd);
        }

        /// <summary>
        /// Handle the event 'Changed'.
        /// </summary>
        protected virtual void OnChanged()
        {
            // Changed is a field-like event, so it is null while no handler is attached and must
            // be checked before it is raised.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
