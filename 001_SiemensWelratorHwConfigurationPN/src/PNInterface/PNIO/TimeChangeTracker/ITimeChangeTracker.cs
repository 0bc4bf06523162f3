/*
 * Tracks changes to one IO device connector through an ObjectChanged event and an IsChanged flag,
 * with Reset to clear it.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.TimeChangeTracker
{
    internal interface ITimeChangeTracker
    {
        event EventHandler ObjectChanged;
        ICoreObject IoDeviceConnector { get; }
        bool IsChanged { get; }
        void Reset();
    }
}
