/*
 * Runs uploads identified by an int id through two sets of calls, each with its own init and
 * dispose. The first set is CheckBeforeUploadInit, CheckBeforeUpload and CheckBeforeUploadDispose,
 * and the second is UploadInit, Upload, PostUploadAction and UploadDispose. Both init methods take
 * the same command, path factory, headline, connection and plain ILoadData. The manager can also
 * compute the total upload size for an id and complete single blocks by online rid.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IUploadManager
    {
        /// <summary>
        /// CanCalculateTotalUploadSize reports for the same id whether this size can be computed.
        /// </summary>
        long CalculateTotalUploadSize(int id);

        bool CanCalculateTotalUploadSize(int id);
        void UploadDispose();

        void UploadInit(int id, ICommand command, IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData);

        bool PostUploadAction(int id);

        /// <summary>
        ///       When a F-Block was added to the upload list, is called for the upload of additional objects for this
        ///       block
        /// </summary>
        bool Upload(int id);

        void CheckBeforeUpload(int id);
        void CheckBeforeUploadDispose();

        void CheckBeforeUploadInit(int id, ICommand command, IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData);

        /// <summary>
        /// This is the only call here that takes no id; the block is named by its online rid and
        /// offline object instead.
        /// </summary>
        Error CompleteUploadBlock(Rid onlineObjectRid, ICoreObject offlineCoreObject);
    }
}
