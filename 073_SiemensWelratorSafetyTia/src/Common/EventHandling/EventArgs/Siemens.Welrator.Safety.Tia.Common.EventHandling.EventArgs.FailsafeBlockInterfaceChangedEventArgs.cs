/*
 * Event arguments for a change to a block interface, built around a changed object that carries
 * the list of interface changes. Both properties cast CausingObject on each read. ChangedRawObject
 * also needs that object to implement IChangedObject of ICoreObject, or the cast throws
 * InvalidCastException.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Defines an implementation of the IFailsafeBlockInterfaceChangedEventArgs interface.
    /// </summary>
    internal class FailsafeBlockInterfaceChangedEventArgs : FailsafeObjectChangedEventArgs, IFailsafeBlockInterfaceChangedEventArgs
    {
        public IBlockInterfaceChangedObject BlockInterfaceChangedObject => (IBlockInterfaceChangedObject)CausingObject;
        public Automation.ObjectFrame.ICoreObject ChangedRawObject => ((IChangedObject<Automation.ObjectFrame.ICoreObject>)CausingObject).RawObject;

        /// <summary>
        /// Initializes a new instance of the FailsafeBlockInterfaceChangedEventArgs class.
        /// </summary>
        public FailsafeBlockInterfaceChangedEventArgs(IBlockInterfaceChangedObject changedObject) : base(changedObject)
        {
        }
        public override void AcceptHandler(IFailsafeEventHandlerPlugin failsafeEventHandlerPlugin)
        {
            if (failsafeEventHandlerPlugin == null)
            {
                throw new ArgumentNullException(nameof(failsafeEventHandlerPlugin));
            }

            // Passing this with its own static type lets the compiler pick the plugin overload
            // that best fits this class, which is why each subclass repeats this override.
            failsafeEventHandlerPlugin.HandleObjectsChanged(this);
        }
    }
}
