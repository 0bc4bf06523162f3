using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using System;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class FailsafeUploadBase : FailsafeLoadHandlerBase, IFailsafeUploadBase
    {
        protected FailsafeUploadBase(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
          : base(loadServiceData, dtoLoadServiceBase)
        {
        }

        public override void Dispose()
        {
            // Nothing to do in FailsafeUploadBase.
        }

        public override void ReInitialize(ILoadServiceData loadServiceData)
        {
            // Nothing to do in FailsafeUploadBase.
        }

        public override void BuildMessages()
        {
            // During a refresh cycle the callbacks are already registered, so unregister first to
            // avoid registering them twice.
            if (RefreshCycleActive)
            {
                LoadConditionSetter.UnregisterCallbacks();
            }

            // A new message generator is created on each build, before the callbacks are
            // registered.
            CreateLoadMessageGenerator();

            LoadConditionSetter.RegisterCallbacks();
        }

        public virtual void CheckBeforeUpload()
        {
            // Can be overwritten by derived classes.
        }

        public virtual void InitUpload()
        {
            // Can be overwritten by derived classes.
        }

        /// <summary>
        /// Throws unless a derived class overrides it.
        /// </summary>
        public virtual Error CompleteUploadBlock(Rid onlineObjectRid, ICoreObject offlineCoreObject) => throw new NotSupportedException();

        /// <summary>
        /// The default upload does nothing and reports success.
        /// </summary>
        public virtual bool Upload() => true;

        public virtual bool PostUpload()
        {
            // In a protected project the F password is removed from the offline F-CPU after
            // upload.
            if (m_UmacAuthorization.IsProjectProtected)
            {
                m_UmacAction.RemoveFPassword(LoadServiceData.LoadServiceOfflineTargetData.FCpu);
            }

            return true;
        }

        protected sealed override void RegisterLoadSpecificCallbacks(ILoadMessageChecker loadMessageChecker)
        {
            // Failsafe upload is not available as 'Install' so we can skip registering of callbacks, see FailsafeLoadHandlerBase.RegisterCallbacks().
        }
    }
}
