using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Hwh;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces.Utilities;
using Siemens.SafetyBase;
using Siemens.Automation.DomainServices.Common;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    /// <summary>
    /// Base class for upload <see cref="IFailsafeLoadBase"/> builders
    /// </summary>
    abstract class UploadBuilderBase : BuilderBase
    {
        /// <summary>
        /// Determines of an upload may be performed 
        /// </summary>
        protected IUploadDeterminer UploadDeterminer { get; }
        /// <summary>
        /// Constructor
        /// </summary>
        protected UploadBuilderBase(IClassifier classifier, ILoadServiceBLFactory loadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic, IUploadDeterminer uploadDeterminer)
            : base(classifier, loadServiceBlFactory, fBlockLogic )
        {
            // Stored without a null check, so derived builders that read it must be given a
            // determiner.
            UploadDeterminer = uploadDeterminer;
        }

        /// <summary>
        /// Creates instance of a IFailsafeUploadBase
        /// </summary>
        public abstract IFailsafeUploadBase CreateHandler(ILoadServiceData loadServiceData);

        /// <inheritdoc cref="DownloadBuilderBase"/>
        protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            // Uploads never conflict with planned handlers by default; derived builders override
            // this to add their own rules.
            return false;
        }
    }
}
