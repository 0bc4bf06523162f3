#region Using directives
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface;
#endregion

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// This class handles the category delete.
    /// </summary>
    internal class DeleteCategory : CategoryBase, IDeleteCategory
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loadServiceData">Contains all required data for the download.</param>
        /// <param name="loadMessageGenerator">Used to generate the Messages in the Download</param>
        /// <param name="downloadFactory">Factory to create different objects used in the load process.</param>
        /// <param name="fBasicBlockLogic">Used to request branches depended from the basic compatibility.</param>
        public DeleteCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBasicBlockLogic) : base(loadServiceData, loadMessageGenerator, downloadFactory, fBasicBlockLogic)
        {
        }

        #endregion

        protected override S7DownloadInstructionLoadBehaviorType LoadBehavior
        {
            get
            {
                // This value is all that separates the delete category from the load and overwrite
                // categories that share CategoryBase.
                return S7DownloadInstructionLoadBehaviorType.Delete;
            }
        }

        #region Public methods

        public override void Create(IList<DownloadBlockDefinition> fDeleteBlockDefinitions)
        {
            // An empty list adds no delete instructions and produces no user message. A null list
            // throws on Count.
            if (fDeleteBlockDefinitions.Count > 0)
            {
                // The instructions go into the download description before the message is
                // generated, and both use the same list.
                AddLoadInstructionsToDownloadDescription(fDeleteBlockDefinitions);
                LoadMessageGenerator.Generate("SubCategoryDeleteFailsafeBlocks",
                    "FailsafeBlockDelete", LoadServiceData.DownloadType, fDeleteBlockDefinitions);
            }
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            // A new creator is made from the current LoadServiceData on each call, so results are
            // never cached here.
            return m_DownloadServiceBlFactory.CreateDeleteMessagesCreator(LoadServiceData).RetrieveBlockCreationData();
        }

        /// <summary>
        /// Defaults to false. Only this class or CategoryBase can set it.
        /// </summary>
        public override bool LoadInstructionsAvailable
        {
            get;
            protected set;
        }

        #endregion
    }
}
