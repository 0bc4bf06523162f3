/*
 * Holds no data, so the event signals only that it occurred.
 */
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class LoadStartedNotificationEventArgs : EventArgs
    {
    }
}
