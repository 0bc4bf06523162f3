/*
 * Abstract base for load descriptions. It keeps the two factories for derived classes and exposes
 * a public DownloadDescriptionModified event backed by a private one. Derived classes raise the
 * event through OnDownloadDescriptionModified. They drop their own source subscription in
 * UnregisterFromDownloadDescriptionModified, which the remove accessor calls once no handlers
 * remain.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class FLoadDescription : IFLoadDescription
    {
        protected readonly ILoadServiceBLFactory m_DownloadFactory;
        protected readonly IFailsafeObjectFactory m_FObjectFactory;
        public abstract IPlusDownloadDescription PlusDownloadDescription { get; }
        public abstract IEnumerable<DownloadBlockDefinition> DownloadBlockDefinitions { get; }
        public abstract LoadMessageUpdater.FireLoadInstructionChanged FireS7DownloadDescriptionModifiedEvent { get; }

        public abstract S7DownloadInstructionLoadBehaviorType AddDeleteInstruction(BlockClass blockType, int blockNumber);

        public abstract S7DownloadInstructionLoadBehaviorType AddLoadInstruction(ICoreObject offlineBlock, S7DownloadInstructionLoadBehaviorType loadBehaviorType, bool linkIn);

        public abstract void ChangeLoadInstruction(DownloadBlockDefinition dbd, ILoadServiceData loadServiceData);

        public event EventHandler<S7DownloadDescriptionModifiedEventArgs> DownloadDescriptionModified
        {
            add { DownloadDescriptionModifiedEvent += value; }
            // Once the last handler is removed, UnregisterFromDownloadDescriptionModified runs. It
            // also runs if a handler is removed while none are registered. Handlers added
            // afterwards are only raised through OnDownloadDescriptionModified, by whatever source
            // is still subscribed.
            remove
            {
                DownloadDescriptionModifiedEvent -= value;

                if (null == DownloadDescriptionModifiedEvent)
                {
                    UnregisterFromDownloadDescriptionModified();
                }
            }
        }

        private event EventHandler<S7DownloadDescriptionModifiedEventArgs> DownloadDescriptionModifiedEvent;

        protected abstract void UnregisterFromDownloadDescriptionModified();

        protected FLoadDescription(ILoadServiceBLFactory downloadFactory, IFailsafeObjectFactory fObjectFactory)
        {
            m_DownloadFactory = downloadFactory;
            m_FObjectFactory = fObjectFactory;
        }

        protected void OnDownloadDescriptionModified(S7DownloadDescriptionModifiedEventArgs e)
        {
            // The local copy keeps the delegate from becoming null between the check and the call
            // if a handler is removed concurrently.
            var ddm = DownloadDescriptionModifiedEvent;
            if (ddm != null)
                ddm(this, e);
        }
    }
}
