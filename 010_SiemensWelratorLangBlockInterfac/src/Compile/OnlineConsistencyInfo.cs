/*
 * Online consistency tracking, which always reports the interface as up to date. Event
 * subscriptions are ignored, dependency changes do nothing, and an interface update reports
 * success without doing anything. Interface updates are never offered, and consistency infos
 * created for external types are online ones too, so the whole dependency tree behaves the same
 * way.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    using System;
    using Internal;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;

    internal sealed class OnlineConsistencyInfo : ConsistencyInfo
    {
        public OnlineConsistencyInfo(IStorageManager storageManager)
            : base(storageManager)
        {
            // Online must be valid all time
            m_IsUpToDate = true;
        }

        private OnlineConsistencyInfo(ICoreObject coreObject)
            : base(coreObject)
        {
            // Online must be valid all time
            m_IsUpToDate = true;
        }

        public override bool IsUpToDate
        {
            // The getter returns true whatever m_IsUpToDate holds.
            get { return true; }
        }

        public override event EventHandler<ConsistencyEventArgs> ConsistencyStateChanged
        {
            add
            {
                // no need for online
            }
            remove
            {
                // no need for online
            }
        }

        public override void OnDependenciesChanged(bool isUndoActive = false)
        {
            // no need for online
        }

        internal override bool UpdateInterfaceInternal()
        {
            // no need for online
            return true;
        }

        protected override bool CanUpdateInterface()
        {
            // Never permits an update, which matches the no-op UpdateInterfaceInternal.
            return false;
        }

        protected override IConsistencyInfo CreateConsistencyInfo(ICoreObject externalType)
        {
            return new OnlineConsistencyInfo(externalType);
        }
    }
}
