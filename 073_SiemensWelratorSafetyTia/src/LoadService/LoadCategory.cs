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
    /// This class handles the download of blocks with the downloader.
    /// </summary>
    internal class LoadCategory : CategoryBase, ILoadCategory
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loadServiceData">Contains all required data for the download.</param>
        /// <param name="loadMessageGenerator">Used to generate the Messages in the Download</param>
        /// <param name="downloadFactory">Factory to create different objects used in the load process.</param>
        /// <param name="fBasicBlockLogic">Used to request branches depended from the basic compatibility.</param>
        public LoadCategory(ILoadServiceData loadServiceData, ILoadMessageGenerator loadMessageGenerator, 
            ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBasicBlockLogic) 
            : base(loadServiceData, loadMessageGenerator, downloadFactory, fBasicBlockLogic)
        {
        }

        #endregion

        protected override S7DownloadInstructionLoadBehaviorType LoadBehavior
        {
            get
            {
                // This is the only member that gives the load category a different instruction
                // behavior from the delete and overwrite categories.
                return S7DownloadInstructionLoadBehaviorType.Load;
            }
        }

        #region Public methods

        public override void Create(IList<DownloadBlockDefinition> fLoadBlockDefinitions)
        {
            // With no blocks to load, no load instructions are added and no download message is
            // shown. A null list throws on Count.
            if (fLoadBlockDefinitions.Count > 0)
            {
                // The instructions are added before the message is generated, and both see the
                // same block list.
                AddLoadInstructionsToDownloadDescription(fLoadBlockDefinitions);
                LoadMessageGenerator.Generate("SubCategoryDownloadFailsafeBlocks",
                            "FailsafeBlockDownload", LoadServiceData.DownloadType, fLoadBlockDefinitions);
            }
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            // Each call asks the factory for a fresh load creator bound to the current
            // LoadServiceData, so nothing is cached.
            return m_DownloadServiceBlFactory.CreateLoadMessagesCreator(LoadServiceData).RetrieveBlockCreationData();
        }

        /// <summary>
        /// Starts as false. Only this class or CategoryBase can change it.
        /// </summary>
        public override bool LoadInstructionsAvailable
        {
            get;
            protected set;
        }

        #endregion
    }
}
