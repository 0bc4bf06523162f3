using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class UploadManager : ManagerBase, IUploadManager
    {
        private const string MessageIdU = "S7FLS_SUC_UPLOAD";
        private const string MessageIdUError = "S7FLS_SUC_UPLOAD_ERROR";

        /// <summary>
        /// Constructor
        /// </summary>
        public UploadManager(ILoadServiceBLFactory factory, ILoadServiceHandlerFactory handlerFactory, IClassifier classifier, IFOnlineDlc fOnlineDlc, ILoadManagerFeedbackSupport feedbackSupport)
            : base(factory, handlerFactory, classifier, fOnlineDlc, feedbackSupport)
        {
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public long CalculateTotalUploadSize(int id)
        {
            return 0;
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public bool CanCalculateTotalUploadSize(int id)
        {
            return true;
        }

        /// <summary>
        /// Dispose the LoadService
        /// </summary>
        public void UploadDispose()
        {
            LoadHandlers.Clear();
        }

        /// <summary>
        /// Init deserialization process
        /// </summary>
        public void UploadInit(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData)
        {
            // Connections not handled here get no handler. Later calls with this id find no entry,
            // so Upload and PostUploadAction return true without any feedback.
            if (!IsFResponsibleForLoad(loadConnection))
            {
                return;
            }
            ILoadServiceData loadServiceData = CreateLoadServiceData(this.LoadServiceBlFactory, command, messagePathFactory, loadMessageHeadline, loadConnection, loadData);
            IFailsafeUploadBase uploadHandler = this.CreateUploadHandler(loadServiceData);
            uploadHandler.InitUpload();
            // The handler is stored only after InitUpload returns, so an exception leaves no entry
            // for this id. An existing entry with the same id is replaced.
            LoadHandlers[id] = uploadHandler;
        }

        /// <summary>
        /// Post upload action
        /// </summary>
        public bool PostUploadAction(int id)
        {
            // An unknown id counts as success. The success message is only sent after PostUpload
            // succeeds.
            if (CheckUploadsId(id))
            {
                if (!((IFailsafeUploadBase)LoadHandlers[id]).PostUpload())
                {
                    Feedback(id, MessageIdUError, LoadContext.Upload);
                    return false;
                }
                Feedback(id, MessageIdU, LoadContext.Upload);
            }
            return true;
        }

        /// <summary>
        /// Upload from hardware 
        /// </summary>
        public bool Upload(int id)
        {
            // A successful upload sends no feedback here. The success message comes only from
            // PostUploadAction.
            if (CheckUploadsId(id) && !((IFailsafeUploadBase)LoadHandlers[id]).Upload())
            {
                Feedback(id, MessageIdUError, LoadContext.Upload);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks beforehand if a upload could be potentially harmfull to the project
        /// </summary>
        public void CheckBeforeUpload(int id)
        {
            if (CheckUploadsId(id))
            {
                // The SAE close event is fired before the handler's own check, so it runs for
                // PlusSafetyStationUpload and SinglePlusBlocksUpload handlers before the check
                // starts.
                TryFireSaeCloseEvent(LoadHandlers[id]);
                ((IFailsafeUploadBase)LoadHandlers[id]).CheckBeforeUpload();
            }
        }

        /// <summary>
        /// Disposes the LoadService after the CheckBeforeUpload
        /// </summary>
        public void CheckBeforeUploadDispose()
        {
            LoadHandlers.Clear();
            // Handlers are cleared before the event is fired. UploadDispose only clears and fires
            // nothing.
            FireLoadServiceCanBeDisposed();
        }

        /// <summary>
        /// Init the deserialization process in CheckBeforeUpload - Mode
        /// </summary>
        public void CheckBeforeUploadInit(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData)
        {
            if (!IsFResponsibleForLoad(loadConnection))
            {
                return;
            }
            var loadServiceData = CreateLoadServiceData(this.LoadServiceBlFactory, command, messagePathFactory, loadMessageHeadline, loadConnection, loadData);
            // In this mode InitUpload is not called. The connection id is stored so that
            // CheckBeforeUploadDispose can release it.
            LoadHandlers[id] = this.CreateUploadHandler(loadServiceData);
            StoreLoadConnectionIdForDispose(LoadHandlers[id].LoadServiceData.FLoadConnectionId);
        }

		/// <summary>
		/// Only retreive the F-Blocks of a PN whole station upload.
		/// </summary>
		public Siemens.Automation.OMSPlus.Managed.Error CompleteUploadBlock(Rid onlineObjectRid, Siemens.Automation.ObjectFrame.ICoreObject offlineCoreObject)
		{
            // Returns the result of the first handler whose offline target matches the target of
            // offlineCoreObject and that is a SinglePlusBlocksUpload or PlusBlocksStationUpload.
            // If none matches, a newly constructed Error is returned.
            foreach (var uploadEntry in LoadHandlers)
            {
				if (uploadEntry.Value is IFailsafeUploadBase failsafeUploadBase
                    && (failsafeUploadBase.LoadServiceData.LoadConnection.OfflineTarget.Id == offlineCoreObject.GetTarget().Id))
				{
					// only handle upload for single fbs and plus stations
					if (failsafeUploadBase is SinglePlusBlocksUpload || failsafeUploadBase is PlusBlocksStationUpload)
					{
						return failsafeUploadBase.CompleteUploadBlock(onlineObjectRid, offlineCoreObject);
					}
				}
			}
			return new Error();
		}

		/// <summary>
		/// If an upload scenario needs the check for future CPU-Faults in order to secure the project from damage, the upload start
		/// event for the coming online data block need to be fired, to close open CFC-Instances.
		/// </summary>
		private void TryFireSaeCloseEvent(IFailsafeLoadBase loadHandler)
        {
            if (loadHandler is PlusSafetyStationUpload || loadHandler is SinglePlusBlocksUpload)
            {
                this.FireLoadEventToCloseSaeFor(loadHandler.LoadServiceData.LoadConnection.OfflineTarget);
            }
        }

        /// <summary>
        /// Create the right upload handler derived from type to upload.
        /// </summary>
        private IFailsafeUploadBase CreateUploadHandler(ILoadServiceData loadServiceData)
        {
            // The factory also receives the current handlers. If no handler can be created, an
            // InvalidOperationException aborts the init, and nothing is stored.
            if (!LoadServiceHandlerFactory.TryCreateFailsafeUploadHandler(LoadHandlers, loadServiceData, out IFailsafeUploadBase uploadHandler))
            {
                throw new InvalidOperationException("Couldn't create a failsafe upload handler for this scenarion.");
            }
            return uploadHandler;
        }

        /// <summary>
        /// @return: bool: id contained in LoadHandlers
        /// </summary>
        private bool CheckUploadsId(int id)
        {
            return LoadHandlers.ContainsKey(id);
        }
    }
}
