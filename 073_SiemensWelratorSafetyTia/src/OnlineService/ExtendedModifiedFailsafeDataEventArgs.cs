/*
 * Event argument types that attach changed online data, meaning a password data object and an
 * overall signature, to the base failsafe event arguments. The data is wrapped in a Lazy, so it is
 * only built when a handler reads it. The load event exposes the Lazy directly. The status event
 * hides it behind TryGetChangedOnlineData, which reports false when no Lazy was supplied.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    internal class ChangedOnlineData
    {
        public uint OverAllSignature { get; }
        public IOnlinePasswordData OnlinePasswordData { get; }

        public ChangedOnlineData(IOnlinePasswordData onlinePasswordData, uint overAllSignature)
        {
            OnlinePasswordData = onlinePasswordData;
            OverAllSignature = overAllSignature;
        }
    }

    internal class ExtendedLoadModifiedFailsafeDataEventArgs : LoadModifiedFailsafeDataEventArgs
    {
        public Lazy<ChangedOnlineData> ChangedOnlineData { get; }

        public ExtendedLoadModifiedFailsafeDataEventArgs(ICoreObject offlineControllerTarget,
                                                         Lazy<ChangedOnlineData> changedOnlineData)
            : base(offlineControllerTarget)
        {
            ChangedOnlineData = changedOnlineData;
        }
    }

    internal class ExtendedOnlineDataChangedStatusEventArgs : OnlineDataChangedStatusEventArgs
    {
        private readonly Lazy<ChangedOnlineData> m_ChangedOnlineData;

        public ExtendedOnlineDataChangedStatusEventArgs(OnlineValueChanged changed, Lazy<ChangedOnlineData> changedOnlineData) : base(changed)
        {
            m_ChangedOnlineData = changedOnlineData;
        }

        public bool TryGetChangedOnlineData(out ChangedOnlineData changedOnlineData)
        {
            changedOnlineData = null;

            // A null Lazy means the event carries no changed data. Reading Value runs the lazy
            // factory on first access, and any exception the factory throws surfaces from this
            // call rather than as a false result.
            if (m_ChangedOnlineData != null)
            {
                changedOnlineData = m_ChangedOnlineData.Value;
                return true;
            }
            return false;
        }
    }
}
