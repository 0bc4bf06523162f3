/*
 * Extends the load handler with the upload steps: a check, initialisation, per-block completion
 * that returns an Error, Upload for additional objects, and PostUpload. Upload and PostUpload both
 * return a bool.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IFailsafeUploadBase : IFailsafeLoadBase, IDisposable
    {
        void CheckBeforeUpload();
        void InitUpload();

        Error CompleteUploadBlock(Rid onlineObjectRid, ICoreObject offlineCoreObject);

        /// <summary>
        ///       Is called for the upload of additional objects
        /// </summary>
        bool Upload();
        bool PostUpload();
    }
}
