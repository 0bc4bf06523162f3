/*
 * Event data that wraps the ObjectChangedEventArgs given at construction and returns it unchanged
 * through a read-only property. It is never replaced afterwards, and a null argument is stored as
 * given.
 */
using System;
using Siemens.Automation.ObjectFrame.Events;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public class RseSettingChangedEventArgs : EventArgs
    {
        private ObjectChangedEventArgs m_ObjectChangedEventArgs;

        public RseSettingChangedEventArgs(ObjectChangedEventArgs objectChangedEventArgs)
        {
            m_ObjectChangedEventArgs = objectChangedEventArgs;
        }

        public ObjectChangedEventArgs ObjectChangedEventArgs
        {
            get
            {
                return m_ObjectChangedEventArgs;
            }
        }
    }
}
